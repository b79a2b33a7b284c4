/*
 * Holds the loaded projects as an observable collection and keeps the group and grouping view
 * models in step as projects are stored. A project is identified by its key plus its group name,
 * and storing replaces an existing entry in place. AddAllProjects applies a full snapshot by
 * storing each project and then dropping those absent from it.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.ViewModel;
using NLog;
using Shared.DApp.Generic;
using Shared.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARDENOR.Core
{
    public class GTProjectRegistry : ObservableCollection<IGTGenericProject>
    {
        /// <summary>
        /// Both view models are resolved once from Ioc.Default when this type is first initialized.
        /// </summary>
        private static readonly GTGroupViewModel GroupModelView = Ioc.Default.GetService<GTGroupViewModel>();
        private static readonly GTGroupingViewModel GroupingModelView = Ioc.Default.GetService<GTGroupingViewModel>();
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        /// <summary>
        /// A null project is logged and ignored; otherwise the update is queued through
        /// CheckBeginInvokeOnUI.
        /// </summary>
        public void StoreProject(IGTGenericProject prj)
        {
            if (prj == null)
            {
                Logger.Info("prj was null, not stored!");
                return;
            }

            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Group names are compared case-sensitively here, whereas AddAllProjects compares
                // them ignoring case when deciding deletions.
                var localProject = this.FirstOrDefault(x => x.GetKey() == prj.GetKey() && prj.GetGroup().Name == x.GetGroup().Name);

                if (localProject is null)
                {
                    Add(prj);
                }
                else
                {
                    // CheckReentrancy throws if a CollectionChanged handler is still running; the
                    // indexer assignment then raises a Replace notification instead of a remove
                    // and add.
                    CheckReentrancy();
                    this[IndexOf(localProject)] = prj;
                }

                // The group is added to the group view model only the first time it is seen.
                if (!GroupModelView.Contains(prj.GetGroup()))
                {
                    GroupModelView.Add(prj.GetGroup());
                }

                GroupingModelView.AddProjectToStandardGroup(prj.Id, prj.GetDefaultGrouping(), prj.ProjectType);
                GroupingModelView.SetVisibilityForGroups(prj.Id, prj.ProjectType, prj.GetDefaultGrouping());
            });
        }

        /// <summary>
        /// Waits at most one second for the UI work and then invokes the callback whether or not
        /// that work has finished.
        /// </summary>
        internal void AddAllProjects(List<IGTGenericProject> projects, Action callback)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(delegate
                    {
                        foreach (var project in projects)
                        {
                            StoreProject(project);
                        }

                        // The ToList snapshot lets Remove run without changing the collection
                        // being enumerated.
                        foreach (var toDelete in this.ToList().Where(oldProjects => projects.Find(x => x.GetKey() == oldProjects.GetKey() && x.GetGroup().Name.Equals(oldProjects.GetGroup().Name, StringComparison.OrdinalIgnoreCase)) == null).ToList())//alte Projekte löschen
                        {
                            this.Remove(toDelete);
                        }
                    }).Wait(TimeSpan.FromSeconds(1));

            callback?.Invoke();
        }

        /// <summary>
        /// Matches the key where the stored object's type is assignable from the mapped project
        /// type; any exception, such as an unmapped project type, yields null.
        /// </summary>
        internal IGTGenericProject GetById(long id, GTProjectType prjType)
        {
            try
            {
                Type t = GTProjectEnumHelper.GetProjectType(prjType);
                return this.FirstOrDefault(x => x.GetKey() == id && x.GetType().IsAssignableFrom(t));
            }
            catch
            { return null; }
        }

        /// <summary>
        /// Matches stored keys against prj.Id; if nothing matches, First throws and the exception
        /// is swallowed, so the call does nothing.
        /// </summary>
        internal void RemoveId(IGTGenericProject prj)
        {
            try
            {
                Type t = prj.GetType();
                var prjToDelete = this.First(x => x.GetKey() == prj.Id && x.GetType().IsAssignableFrom(t));
                Remove(prjToDelete);
            }
            catch { }
        }
    }
}
