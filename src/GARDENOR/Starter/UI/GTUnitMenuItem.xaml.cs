/*
 * A menu entry bound to one unit DTO that switches the active unit when activated. ChangeUnit asks
 * the database for the unit list behind the chosen item and replaces Globals.CurrentUnits with it.
 * It then saves that list as the last used unit, logs it to telemetry, broadcasts the
 * personal-settings change and opens a progress dialog that runs SendDatabaseSelected to reload
 * projects.
 */
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Context;
using GARDENOR.Shared.Messages;
using GARDENOR.ValidationContext;
using Shared;
using Shared.Const;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Threading;
using GARDENOR.Messages;
using GARDENOR.Shared.Util;
using System;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.Messaging;

namespace GARDENOR.Starter.UI;

public partial class GTUnitMenuItem
{
    private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

    private GTGlobals Globals => _globalsLazy.Value;

    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    public GTUnitMenuItem(GTTreeViewUnitItemDto model)
    {
        InitializeComponent();

        DataContext = model;

        // The backup icon stays as set in XAML unless the unit has an image.
        if (!model.Unit.UnitImage.IsEmpty())
        {
            UnitBackupIcon.Visibility = Visibility.Hidden;
        }
    }

    private void ChangeUnit(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            if (DataContext is not GTTreeViewUnitItemDto treeViewUnitItem)
            {
                return;
            }
            // The shared selection is replaced before it is saved and logged, so both record the
            // new choice.
            var units = SutDbContext.Db.GetCurrentUnits(treeViewUnitItem);

            Globals.CurrentUnits.AddOrReplace(units);
            GTContextProvider
                .LazyLoadContext
                .UserDatabaseContext
                .Value
                .Db
                .SaveLastUsedUnit(Globals.CurrentUnits);
            Globals.TelemetryProxy.SendStoryLine("Unit_Change", $"units: {string.Join(';', Globals.CurrentUnits.Select(x => x.Unit?.TxtUnitName))}");

            // The settings message goes out first so displays such as the starter unit control
            // update; the progress dialog then receives SendDatabaseSelected as its callback.
            GTMessenger.Send(new GTPersonalSettingsChanged(treeViewUnitItem));
            GTMessenger.Send(new GTOpenProgressDialogMessage(
                GTShowMessageConst.Project,
                GTLangUtil.GetTranslation("Dialog_Refresh_Projects"),
                GTLangUtil.GetTranslation("Dialog_Refresh_Projects_Validate"),
                SendDatabaseSelected));

            GTEnvironmentUtil.SetUnitEnvironmentVariables("");
        });
    }

    private void SendDatabaseSelected()
    {
        try
        {
            //Warte damit die Daten definitiv synchron in der DB landen.
            Thread.Sleep(300);
            // If sending fails, the catch waits again and sends once more. Any
            // failure of that second call is swallowed.
            GTMessenger.Send<GTLoadProjectsMessage>();
        }
        catch
        {
            try
            {
                // Thread.Sleep blocks whichever thread the progress dialog uses to run this
                // callback, once per attempt.
                Thread.Sleep(300);
                GTMessenger.Send<GTLoadProjectsMessage>();
            }
            catch
            {
                // ignored
            }
        }
    }
}
