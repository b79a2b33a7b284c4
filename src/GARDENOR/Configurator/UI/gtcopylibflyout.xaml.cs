/*
 * Lets the user copy one inventor library entry into any number of active groups. The constructor
 * shows the entry and its unit name, then fills a grouped checklist of units. Copy writes a copy
 * of the entry for each selected unit's SysEnvId through GTInventorDatabase. Each write is
 * followed by a reload message for the new entry's library type and usage. Cancel and Copy both
 * close the flyout by sending a hide request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using App_Inventor.DApp.Inventor.Enum.Converter;
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using GARDENOR.DApp.Inventor.UI.ViewModel;
using GARDENOR.Messages;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Threading;
using Shared.Messages;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.Messaging;

namespace GARDENOR.Configurator.UI
{
    /// <summary>
    /// Interaction logic for GTCopyLibFlyout.xaml
    /// </summary>
    public partial class GTCopyLibFlyout : UserControl
    {
        /// <summary>
        /// The source entry; each CopyLib call creates a fresh copy of it for the target
        /// environment.
        /// </summary>
        private readonly IGTInvLibDto _libToCopy;
        public GTCopyLibFlyout(IGTInvLibDto lib, string unitName)
        {
            InitializeComponent();
            _libToCopy = lib;
            EntryPresenter.Content = lib;
            EntryBox.Header = lib.LibType.GetDisplayNameAttribute();
            UnitName.Text = unitName;
            SetUnitList();
        }
        /// <summary>
        /// Set by SetUnitList during construction and never null afterwards, so Copy, SelectAll and
        /// DeselectAll can iterate it without checks.
        /// </summary>
        List<GTActiveGroupItem> _units;

        void Cancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        static void Close()
        {
            // The request names the top flyout position with false and no content, and it is
            // marshalled onto the UI thread.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null, null)));
        }

        void Copy(object sender, RoutedEventArgs e)
        {
            // Example: with units of SysEnvId 3 and 7 selected, CopyLib(3) and CopyLib(7) each
            // save and send a reload, and then the flyout closes once.
            foreach (var item in _units.Where(x=>x.IsSelected))
            {
                CopyLib(item.SysEnvId); 
            }

            Close();
        }

        private void CopyLib(long sysEnvId)
        {
            var dbUtil = new GTInventorDatabase();
            var newLib = _libToCopy.Copy(sysEnvId);
            // The target DTO and table types depend on the library type; Appearance and Physical
            // share the protein library types.
            switch (_libToCopy.LibType)
            {
                case GTInvLibType.Appearance:
                    dbUtil.SaveLib<GTTblInvProteinLibDto, GTTblInvProteinLib>(newLib as
                        GTTblInvProteinLibDto);
                    break;
                case GTInvLibType.Physical:
                    dbUtil.SaveLib<GTTblInvProteinLibDto, GTTblInvProteinLib>(newLib as
                        GTTblInvProteinLibDto);
                    break;
                    case GTInvLibType.ContentCenter:
                    dbUtil.SaveLib<GTTblInvContentCenterLibDto, GTTblInvContentCenterLib>(newLib as
                            GTTblInvContentCenterLibDto);
                    break;
                    case GTInvLibType.Workspace:
                    // Workspace entries replace the environment's existing workspace instead of
                    // being saved as a new library row.
                    dbUtil.OverwriteWorkspace(sysEnvId,newLib as GTTblInvProjectPathLibDto);
                    break;
                default:
                    dbUtil.SaveLib<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>(newLib as
                        GTTblInvProjectPathLibDto);
                    break;

            }

            // Sent after every single copy, so views showing that library type and usage refresh
            // per target.
            GTMessenger.Send(new GTInvLibReloadMessage(newLib.LibType, newLib.UsageId ));
        }

        void DeselectAll(object sender, RoutedEventArgs e)
        {
            foreach (var group in _units)
            {
                group.IsSelected = false;
            }
        }

        void SelectAll(object sender, RoutedEventArgs e)
        {
            foreach (var group in _units)
            {
                group.IsSelected = true;
            }
        }

        void SetUnitList()
        {
            // Falls back to an empty list when Globals has no active groups, so the checklist is
            // empty and Copy does nothing.
            _units = GARDENOR.Context.GTContextProvider.LazyLoadContext.Globals.Value.ActiveGroups ?? new List<GTActiveGroupItem>();
            // List.Reverse works in place, so when Globals supplies the list, that same list
            // object is reordered.
            _units.Reverse();
            UnitControl.ItemsSource = _units;
            var view = (CollectionView)CollectionViewSource.GetDefaultView(UnitControl.ItemsSource);
            // Clearing first stops groupings from piling up on the shared default view; the units
            // are then grouped by AccessType, with the group labels produced by the converter.
            view?.GroupDescriptions?.Clear();
            if (view == null) return;
            view.GroupDescriptions?.Add(
                new PropertyGroupDescription(nameof(GTActiveGroupItem.AccessType),
                    new GTAccessTypeToStringConverter()));
        }
    }
}
