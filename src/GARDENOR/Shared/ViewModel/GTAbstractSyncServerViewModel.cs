// ReSharper disable once CheckNamespace

using System;
using System.ComponentModel;
using System.Windows;
using Database.Model.Templates.System;
using GARDENOR.Shared.Quartz;
using PostSharp.Patterns.Model;
using Shared.DB.DTO;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel
{
    #region ViewModel

    #region SyncServer

    /// <summary>
    /// Abstract base view model that keeps a sync-server record and a system-environment record and
    /// writes both back to the database whenever one of its properties changes. The constructor
    /// registers Save as a weak PropertyChanged handler, and Save stores nothing until IsInit is
    /// true. Each save replaces both fields with what the database returns.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public abstract class GTAbstractSyncServerViewModel : GTBindableBase
    {
        /// <summary>
        /// Replaced by the result of SaveSyncServer on every save, so later saves send the returned
        /// record.
        /// </summary>
        protected GTSyncServerDto TblSyncServer;

        protected IGTStandardSystemEnvs TblSystemEnv;

        /// <summary>
        /// While false, Save ignores property changes, so setting up values writes nothing.
        /// </summary>
        protected bool IsInit;

        internal GTQuartzScheduler Scheduler { get; }

        public string Title { get; set; }

        protected GTAbstractSyncServerViewModel()
        {
            // Every property change (after ChangeSetting has copied it into the records) stores
            // them; RemoveSaveHandler takes the handler off again.
            WeakEventManager<GTAbstractSyncServerViewModel, PropertyChangedEventArgs>.AddHandler(this, "PropertyChanged", new EventHandler<PropertyChangedEventArgs>(Save));
        }

        private void Save(object sender, PropertyChangedEventArgs e)
        {
            if (IsInit)
            {
                TblSyncServer = SutDbContext.Db.SaveSyncServer(TblSyncServer);

                TblSystemEnv = SutDbContext.Db.Save(TblSystemEnv);
            }
        }

        private void RemoveSaveHandler()
        {
            // A new delegate for the same instance method compares equal to the one added in the
            // constructor, so this removes that registration.
            WeakEventManager<GTAbstractSyncServerViewModel, PropertyChangedEventArgs>.RemoveHandler(this, "PropertyChanged", new EventHandler<PropertyChangedEventArgs>(Save));
        }
    }

    #endregion

    #endregion
}
