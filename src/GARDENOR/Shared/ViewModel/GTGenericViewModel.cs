/*
 * Keeps a record of type T in Tbl and writes it back to a store each time one of the view model's
 * own properties changes. The constructor subscribes Save to the instance's PropertyChanged event
 * through a weak event manager, and Dispose removes that subscription. Save picks the store by
 * Tbl's runtime type.
 */
#nullable disable
using GARDENOR.Shared.ViewModel.Base;
using Shared.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace GARDENOR.Shared.ViewModel
{
    using PostSharp.Patterns.Contracts;
	using PostSharp.Patterns.Model;
	using PostSharp.Patterns.Threading;
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	

    [PostSharp.Patterns.Model.NotifyPropertyChangedAttribute(ExcludeExplicitProperties=true)]
    public abstract class GTGenericViewModel<T, U> : GTAbstractHasToolTipViewModel<U>, IGTHasFetch, IDisposable
        where U : GTAbstractToolTipViewModel
    {
        T tbl;

        /// <summary>
        /// Save returns early while this is false, so changes raised before it is set are not
        /// written.
        /// </summary>
        protected bool IsInit;
        public abstract void FetchData();

        public T Tbl { get => tbl; protected set => tbl = value; }

        protected GTGenericViewModel()
        {
            WeakEventManager<GTGenericViewModel<T, U>, PropertyChangedEventArgs>.AddHandler(this, nameof(PropertyChanged), Save);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
        }

        private void ReleaseUnmanagedResources()
        {
            // After Dispose, property changes no longer trigger Save.
            WeakEventManager<GTGenericViewModel<T, U>, PropertyChangedEventArgs>.RemoveHandler(this, nameof(PropertyChanged), Save);
        }

        private void Save(object sender, PropertyChangedEventArgs e)
        {   
            if (!IsInit) return;
            if (Tbl is global::Shared.DB.Model.GTTblCreoSystemEnv)
            {
                SutDbContext.Db.Save(Tbl as Database.Model.Templates.System.IGTCreoSystemEnvs);
                return;
            }

            // Any other type, or null, matches neither check, so nothing is saved.
            if (Tbl is DB.DTO.GTCreoProjectDto proj)
                (new CreoApp.Database.GTCreoDatabase()).SaveProject(proj);
        }
    }
}
