using System.Windows;
using System.Windows.Controls;
using Client.UI.Current.Admin;
using Client.UI.Inventor.Admin;
using Client.UI.Inventor.Admin.Dtos;
using Client.UI.Inventor.Admin.Messages;
using Shared.DB.Model;
using Client.UI.Inventor.Admin.UndoRedoOperations;
using Client.UI.Inventor.Helper;
using GARDENOR.Database.Inventor.Entities.General;
using Shared.DB.Entities;
using Shared.DB.Enums;
using Shared.DB.Helpers;
using System;
using Shared.DB.Model.Inventor;
using Shared.DB.Operations;
using CommunityToolkit.Mvvm.Messaging;
using Shared.Messages;
using GARDENOR.UI.Core.Admin;
using CommonOperations;
using Shared.Messages.Impl;
using Shared.UI.Generics;
using GARDENOR.Shared.UI.Generics;
using ControlzEx.Theming;
using GARDENOR.ViewModel;
using Shared.DB.Helpers.Model;

namespace GARDENOR.Configurator.UI
{
    public partial class GTSolidWorksWriteControl : GTUserControl
    {
        /// <summary>
        /// One sub-tab of the SolidWorks settings; it shares the view model passed in by the parent
        /// rather than creating its own.
        /// </summary>
        public GTSolidWorksWriteControl(long id, GTAccessGroupType type, string name, GTSolidWorksViewModel model)
            : base(id, type)
        {
            InitializeComponent();
            DataContext = model;

            // Reloads whenever a database load is announced, so the shown values follow the
            // database that is currently open.
            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

            FetchData();
            // The header is set after the fetch; the name only labels the expander and does not
            // affect which data is loaded.
            NameBlock.Header = name;
        }

        private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GTSolidWorksViewModel)?.FetchData(Id, Type);
        }
    }
}
