/*
 * Binds one entry's cleanup view to the given view model and loads its data on construction and on
 * each GTDatabaseLoaded message. It also turns button clicks and text-box edits into delete and
 * save calls keyed by each control's Tag.
 */
using System.Windows;
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI;

public partial class GTCedCleanupControl : GTUserControl
{
    public GTCedCleanupControl(long id, GTAccessGroupType type, string name, GTCedViewModel model) : base(id, type)
    {
        InitializeComponent();

        DataContext = model;
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

        FetchData();

        NameBlock.Header = name;
    }

    /// <summary>
    /// The button's Tag is parsed as an int, so a Tag of "3" calls OnDelete(3), and a non-numeric
    /// Tag makes int.Parse throw.
    /// </summary>
    private void DeleteDelFiles(object sender, RoutedEventArgs e)
    {
        if (sender is System.Windows.Controls.Button b)
        {
            if (b.Tag?.ToString()?.IsEmpty() == false)
            {
                (DataContext as GTCedViewModel)?.OnDelete(int.Parse(b.Tag.ToString()!));
            }
        }
    }

    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        (DataContext as GTCedViewModel)?.FetchData(Id, Type);
    }

    private void SaveDelFiles(object sender, RoutedEventArgs e)
    {
        if (sender is System.Windows.Controls.TextBox tb)
        {
            // A null Tag yields null != false, which is true, so the method returns early, just as
            // it does for an empty Tag or empty text.
            if (tb.Text.IsEmpty() || tb.Tag?.ToString()?.IsEmpty() != false)
                return;

            (DataContext as GTCedViewModel)?.OnSave(int.Parse(tb.Tag.ToString()!));
        }
    }
}
