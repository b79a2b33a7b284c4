/*
 * Binds the cleanup panel to the supplied GTInventorViewModel and asks it to fetch data for this
 * control's Id and Type. The fetch runs at construction and again whenever GTDatabaseLoaded is
 * sent.
 */
using System;
using System.Windows.Controls;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.Messaging;

namespace GARDENOR.Configurator.UI
{
    /// <summary>
    /// Interaction logic for GTInventorCleanupControl.xaml
    /// </summary>
    public partial class GTInventorCleanupControl : GTUserControl
    {
        public GTInventorCleanupControl(long id, GTAccessGroupType type, string name, GARDENOR.ViewModel.GTInventorViewModel model):base(id, type)
        {
            InitializeComponent();
            DataContext = model;
            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
            FetchData();
            NameBlock.Header = name;
        }
        /// <summary>
        /// Optional parameters let the messenger call it with recipient and message while the
        /// constructor calls it bare.
        /// </summary>
        void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GARDENOR.ViewModel.GTInventorViewModel)?.FetchData(Id, Type);
        }
    }
}
