/*
 * Shows a panel bound to the given GTInventorViewModel and keeps the model loaded for this
 * control's Id and Type. It fetches once during construction and again on every GTDatabaseLoaded
 * message.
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
    /// Interaction logic for GTInventorApplicationControl.xaml
    /// </summary>
    public partial class GTInventorApplicationControl : GTUserControl
    {
        public GTInventorApplicationControl(long id, GTAccessGroupType type, string name, GARDENOR.ViewModel.GTInventorViewModel model):base(id, type)
        {
            InitializeComponent();
            DataContext = model;
            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
            FetchData();
            NameBlock.Header = name;
        }
        /// <summary>
        /// The parameters are optional so one method serves both the direct call and the messenger
        /// handler; any other DataContext makes it a no-op.
        /// </summary>
        void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GARDENOR.ViewModel.GTInventorViewModel)?.FetchData(Id, Type);
        }
    }
}
