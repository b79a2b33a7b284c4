/*
 * Shows the application part of the SolidWorks settings under a caption, using a
 * GTSolidWorksViewModel that the caller hands in. It loads data at construction and again after
 * each database load.
 */
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Messages.Impl;
using System;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Shared.Messages;
using GARDENOR.ViewModel;

namespace GARDENOR.Configurator.UI
{
    public partial class GTSolidWorksApplicationControl : GTUserControl
    {
        public GTSolidWorksApplicationControl(long id, GTAccessGroupType type, string name, GTSolidWorksViewModel model)
            : base(id, type)
        {
            InitializeComponent();
            DataContext = model;

            // Registration comes before the first fetch, so a GTDatabaseLoaded sent later makes
            // the model re-read the data for this control's Id and Type.
            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

            FetchData();
            NameBlock.Header = name;
        }

        /// <summary>
        /// The optional parameters let one method serve both as the messenger callback and as the
        /// direct call. The as-cast turns the call into a no-op when DataContext is not a
        /// GTSolidWorksViewModel.
        /// </summary>
        private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GTSolidWorksViewModel)?.FetchData(Id,Type);
        }
    }
}
