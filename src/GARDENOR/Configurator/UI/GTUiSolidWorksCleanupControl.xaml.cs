/*
 * Shows the cleanup part of the SolidWorks settings under a caption, bound to a view model
 * supplied by the caller. It fetches that model's data for this control's Id and Type now and
 * after every database load.
 */
using System.Windows;
using System.Windows.Controls;
using Shared.DB.Model;
using Shared.DB.Enums;
using System;
using CommunityToolkit.Mvvm.Messaging;
using Shared.Messages;
using Shared.Messages.Impl;
using GARDENOR.Shared.UI.Generics;
using ControlzEx.Theming;
using GARDENOR.ViewModel;

namespace GARDENOR.Configurator.UI
{
    public partial class GTSolidWorksCleanupControl : GTUserControl
    {
        public GTSolidWorksCleanupControl(long id, GTAccessGroupType type, string name, GTSolidWorksViewModel model)
            : base(id, type)
        {
            InitializeComponent();
            DataContext = model;

            // Registering before the first fetch makes sure that a GTDatabaseLoaded message
            // arriving after construction refreshes the model too.
            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

            FetchData();
            NameBlock.Header = name;
        }

        /// <summary>
        /// The defaults match both the messenger's callback shape and the parameterless call. A
        /// DataContext of another type makes the call do nothing.
        /// </summary>
        private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GTSolidWorksViewModel)?.FetchData(Id, Type);
        }
    }
}
