/*
 * Shows a user menu entry with the user's name fields and picture, and offers a logout that asks
 * for a new login. The constructor fills the view from a four-string model and decides from system
 * settings whether logout is offered. LogoutUser sends the re-login message and closes the
 * surrounding context menu.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GARDENOR.Context;
using Database.Model.Templates.System;
using GARDENOR.Messages;
using GARDENOR.ValidationContext;
using Shared;
using Shared.Converter;
using Shared.Extensions;
using Shared.Messages.Impl;

namespace GARDENOR.Starter.UI;

public partial class GTUserMenuItem
{
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy =
        GTContextProvider.LazyLoadContext.UserDatabaseContext;

    public GTUserMenuItem(IReadOnlyList<string> model, string image)
    {
        InitializeComponent();
        DataContext = model;


        // With no image, the placeholder icon replaces the picture panel.
        if (image.IsEmpty())
        {
            UserIconPanel.Visibility = Visibility.Hidden;
            BackupIcon.Visibility = Visibility.Visible;
        }
        else
        {
            BackupIcon.Visibility = Visibility.Hidden;
            UserIconPanel.Visibility = Visibility.Visible;
            UserIcon.Source =
                (ImageSource)new GTUriToCachedImageConverter().Convert(image, typeof(BitmapImage), null, null);
        }


        // Indexes 3 down to 0 are tried in turn, and ?? skips only null, so an empty long name is
        // still chosen; the model needs at least four entries.
        Header.Text = model[3] ?? model[2] ?? model[1] ?? model[0];
        Username.Text = model[0];
        GardenorShort.Text = model[1];
        GardenorAlias.Text = model[2];
        GardenorLong.Text = model[3];


        // Logout is offered only when system environment 1 names an auth provider other than
        // "Windows User".
        var provider = SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L)?.AuthProvider;

        LogoutBtn.Visibility = !provider.IsEmpty() && provider != "Windows User" ? Visibility.Visible : Visibility.Hidden;
    }


    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    private void LogoutUser(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTReLoginMessage());

        if (MenuItem.ContextMenu == null)
        {
            return;
        }

        MenuItem.ContextMenu.IsOpen = false;
    }
}
