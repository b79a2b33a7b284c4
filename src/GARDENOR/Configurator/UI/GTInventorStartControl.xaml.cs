/*
 * Hosts the start panel for one access group on a shared GTInventorViewModel. The model is fetched
 * for this Id and Type at construction and on each GTDatabaseLoaded message.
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
    /// Interaction logic for GTInventorStartControl.xaml
    /// </summary>
    public partial class GTInventorStartControl : GTUserControl
    {
        public GTInventorStartControl(long id, GTAccessGroupType type, string name, GARDENOR.ViewModel.GTInventorViewModel model):base(id, type)
        {
            InitializeComponent();
            DataContext = model;
            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
            FetchData();
            NameBlock.Header = name;
        }
        /// <summary>
        /// Its signature matches the messenger callback; the cast leaves nothing to do when
        /// DataContext is not a GTInventorViewModel.
        /// </summary>
        void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GARDENOR.ViewModel.GTInventorViewModel)?.FetchData(Id, Type);
        }
    }
}
