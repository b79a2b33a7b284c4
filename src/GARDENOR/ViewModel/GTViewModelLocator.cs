/*
 * Exposes the program's view models and info objects as properties that resolve them from the
 * process-wide CommunityToolkit Ioc.Default container, so bindings can reach them through one
 * locator object. The constructor configures that container once, choosing a full admin
 * registration set or a smaller starter set from a start switch. Both sets register their types as
 * singletons, so reading a property again returns the same object rather than a new one. The
 * starter set also requests the main view model through a UI-thread dispatch helper right after
 * building its provider. A property whose type is absent from the active set resolves to null.
 */
using System;

using GARDENOR.Configurator.ViewModel;
using GARDENOR.Context;
using GARDENOR.Core;
using GARDENOR.DApp.SolidWorks.UI.ViewModel;
using GARDENOR.Shared.ViewModel.Controls;
using GARDENOR.Shared.ViewModel.StatusBar;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Sync;

using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Mvvm.DependencyInjection;
using MahApps.Metro.Controls.Dialogs;
using Shared.ViewModel;
using Shared.Threading;
using CreoApp.DApp.Creo.UI.Starter.Helper;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// The locator holds no fields and caches nothing itself; every property read goes straight to
    /// Ioc.Default, so any reuse of instances comes from the singleton lifetimes chosen in the two
    /// Configure methods.
    /// </summary>
    public class GTViewModelLocator
    {
        /// <summary>
        /// GetService returns null for a type the active set did not register; for example, the
        /// starter set never adds GTAccessGroupUsageViewModel, so this property yields null in
        /// starter mode. Reading any property before the constructor has configured Ioc.Default
        /// throws instead.
        /// </summary>
        public GTAccessGroupUsageViewModel AccessGroupUsageViewModel
            => Ioc.Default.GetService<GTAccessGroupUsageViewModel>();
        
        public GTAuthGroupEntryViewModel AuthGroupEntryViewModel
            => Ioc.Default.GetService<GTAuthGroupEntryViewModel>();

        public GTAuthorizationGroupViewModel AuthorizationGroupViewModel
            => Ioc.Default.GetService<GTAuthorizationGroupViewModel>();

        public GTAuthUserViewModel AuthUserViewModel
            => Ioc.Default.GetService<GTAuthUserViewModel>();

        public GTAutoCadProjectViewModel AutoCadProjectViewModel
            => Ioc.Default.GetService<GTAutoCadProjectViewModel>();

        /// <summary>
        /// Non-view-model objects such as GTBorrowInfo, GTLocalInfo, GTProjectRegistry and
        /// GTSyncInfo are resolved the same way and are registered in both sets, so they are
        /// available in either mode.
        /// </summary>
        public GTBorrowInfo BorrowInfo 
            => Ioc.Default.GetService<GTBorrowInfo>();
        
        public GTComputerGroupEntryViewModel ComputerGroupEntryViewModel
            => Ioc.Default.GetService<GTComputerGroupEntryViewModel>();

        public GTConfigAreaViewModel ConfigAreaViewModel
            => Ioc.Default.GetService<GTConfigAreaViewModel>();

        public GTConfigGroupsViewModel ConfigGroupsViewModel
            => Ioc.Default.GetService<GTConfigGroupsViewModel>();

        public GTAnalyzeCreoMainViewModel CreoAnalyzeMainViewModel
            => Ioc.Default.GetService<GTAnalyzeCreoMainViewModel>();
        
        public GTCreoLicServerViewModel CreoLicServerViewModel
            => Ioc.Default.GetService<GTCreoLicServerViewModel>();

        public GTCreoProjectViewModel CreoProjectViewModel
            => Ioc.Default.GetService<GTCreoProjectViewModel>();

        public GTCreoPsfKeysViewModel CreoPsfKeysViewModel
            => Ioc.Default.GetService<GTCreoPsfKeysViewModel>();

        public GTCreoViewModel CreoViewModel
            => Ioc.Default.GetService<GTCreoViewModel>();

        public GTCurrentSearchViewModel CurrentSearchViewModel
            => Ioc.Default.GetService<GTCurrentSearchViewModel>();

        public GTDraggableConfigGroupViewModel DraggableConfigGroupViewModel
            => Ioc.Default.GetService<GTDraggableConfigGroupViewModel>();

        public GTDraggableProjectViewModel DraggableProjectViewModel
            => Ioc.Default.GetService<GTDraggableProjectViewModel>();

        public GTEditModeViewModel EditModeViewModel 
            => Ioc.Default.GetService<GTEditModeViewModel>();

        public GTEnvSettingsViewModel EnvSettingsViewModel 
            => Ioc.Default.GetService<GTEnvSettingsViewModel>();

        public GTFreeStyleProjectViewModel FreeStyleProjectViewModel
            => Ioc.Default.GetService<GTFreeStyleProjectViewModel>();

        public GTGroupingViewModel GroupingViewModel
            => Ioc.Default.GetService<GTGroupingViewModel>();

        public GTGroupViewModel GroupViewModel
            => Ioc.Default.GetService<GTGroupViewModel>();

        public GTInventorProjectViewModel InventorProjectViewModel
            => Ioc.Default.GetService<GTInventorProjectViewModel>();

        public GTLicenseContextViewModel LicenseContextViewModel
            => Ioc.Default.GetService<GTLicenseContextViewModel>();

        public GTLicenseInfoViewModel LicenseInfoViewModel
            => Ioc.Default.GetService<GTLicenseInfoViewModel>();

        /// <summary>
        /// GARDENORLicServerViewModel is registered only in the admin set, so this property is null
        /// in starter mode.
        /// </summary>
        public GARDENORLicServerViewModel LicServerViewModel
            => Ioc.Default.GetService<GARDENORLicServerViewModel>();

        public GTLocalInfo LocalInfo
            => Ioc.Default.GetService<GTLocalInfo>();

        public GTMainServerConfigViewModel MainServerConfigViewModel
            => Ioc.Default.GetService<GTMainServerConfigViewModel>();

        /// <summary>
        /// Typed as the abstract base so bindings use one path in both modes; the concrete object
        /// is GTAdminMainViewModel or GTStarterMainViewModel, depending on which set was
        /// registered.
        /// </summary>
        public GTAbstractMainViewModel MainViewModel
            => Ioc.Default.GetService<GTAbstractMainViewModel>();

        public GTModelingProjectViewModel ModelingProjectViewModel
            => Ioc.Default.GetService<GTModelingProjectViewModel>();

        public GTNetworkViewModel NetworkViewModel
            => Ioc.Default.GetService<GTNetworkViewModel>();

        public GTPrjEnvSettingsViewModel PrjEnvSettingsViewModel
            => Ioc.Default.GetService<GTPrjEnvSettingsViewModel>();

        public GTPrjTreeViewModel PrjTreeViewModel
            => Ioc.Default.GetService<GTPrjTreeViewModel>();

        public GTProjectGroupEntryViewModel ProjectGroupEntryViewModel
            => Ioc.Default.GetService<GTProjectGroupEntryViewModel>();

        public GTProjectGroupingViewModel ProjectGroupingViewModel
            => Ioc.Default.GetService<GTProjectGroupingViewModel>();

        public GTProjectRegistry ProjectRegistry 
            => Ioc.Default.GetService<GTProjectRegistry>();

        public GTPsfGroupViewModel PsfGroupViewModel
            => Ioc.Default.GetService<GTPsfGroupViewModel>();

        /// <summary>
        /// Bindings must use this exact property name, PtcLicServerViwModel, for the path to
        /// resolve.
        /// </summary>
        public GTPtcLicServerViewModel PtcLicServerViwModel
            => Ioc.Default.GetService<GTPtcLicServerViewModel>();

        public GTRoleRightViewModel RoleRightViewModel
            => Ioc.Default.GetService<GTRoleRightViewModel>();

        public GTSolidWorksProjectViewModel SolidWorksProjectViewModel
            => Ioc.Default.GetService<GTSolidWorksProjectViewModel>();

        /// <summary>
        /// The abstract status bar type is mapped by a factory in each set, so this returns
        /// GTStatusBarAdminModelView in admin mode and GTStatusBarStarterModelView in starter mode.
        /// </summary>
        public GTAbstractClientStatusBarViewModel StatusBarModelView
            => Ioc.Default.GetService<GTAbstractClientStatusBarViewModel>();

        public GTStoolsClientViewModel StoolsClientViewModel
            => Ioc.Default.GetService<GTStoolsClientViewModel>();
        
        public GTSwLicServerViewModel SwLicServerViewModel
            => Ioc.Default.GetService<GTSwLicServerViewModel>();

        public GTSyncInfo SyncInfo
            => Ioc.Default.GetService<GTSyncInfo>();

        public GTSyncServerResourceViewModel SyncServerResourceViewModel
            => Ioc.Default.GetService<GTSyncServerResourceViewModel>();

        public GTSyncServerViewModel SyncServerViewModel
            => Ioc.Default.GetService<GTSyncServerViewModel>();

        public GTUnitsViewModel UnitsViewModel
            => Ioc.Default.GetService<GTUnitsViewModel>();

        public GTUnitTreeViewModel UnitTreeViewModel
            => Ioc.Default.GetService<GTUnitTreeViewModel>();

        public GTUnitViewModel UnitViewModel
            => Ioc.Default.GetService<GTUnitViewModel>();

        public GTUserGroupEntryViewModel UserGroupEntryViewModel
            => Ioc.Default.GetService<GTUserGroupEntryViewModel>();

        public GTUserGroupPrjEntryViewModel UserGroupPrjEntryViewModel
            => Ioc.Default.GetService<GTUserGroupPrjEntryViewModel>();
        
        public GTUserGroupRightEntryViewModel UserGroupRightEntryViewModel
            => Ioc.Default.GetService<GTUserGroupRightEntryViewModel>();

        public GTUserNetworkViewModel UserNetworkViewModel
            => Ioc.Default.GetService<GTUserNetworkViewModel>();

        /// <summary>
        /// The switch is tested with ContainsKey only, so its presence alone selects the admin set
        /// and any value given with it is ignored.
        /// </summary>
        public GTViewModelLocator()
        {
            // Ioc.Default can be configured only once per process, so a second GTViewModelLocator
            // would throw here. Keep exactly one instance, usually the one declared in the
            // application resources. The "gardenor:admin" start switch picks which whole set is
            // registered; the two sets are never combined.
            Ioc.Default.ConfigureServices
            (
                GTContextProvider.AppContext.CmdArgs.ContainsKey( "gardenor:admin" ) ? ConfigureAdminServices() : ConfigureStarterServices()
            );
        }

        /// <summary>
        /// Has an empty body: calling it releases no instances and leaves Ioc.Default configured.
        /// </summary>
        public static void Cleanup()
        {
        }

        /// <summary>
        /// Registers a singleton for every type the locator exposes, plus GTSelectedInfoHelper and
        /// the dialog coordinator. Nothing is constructed while building; each singleton is created
        /// on its first request and then reused.
        /// </summary>
        private static IServiceProvider ConfigureAdminServices()
        {
            // The collection only records registrations; instances are created later by the built
            // provider.
            ServiceCollection services = new();

            // model only because transient locator member access each property each time
            services.AddSingleton<GTEditModeViewModel>();
            services.AddSingleton<GTCreoProjectViewModel>();
            services.AddSingleton<GTSelectedInfoHelper>();
            services.AddSingleton<GTUnitTreeViewModel>();
            services.AddSingleton<GTDraggableConfigGroupViewModel>();
            services.AddSingleton<GTCurrentSearchViewModel>();
            services.AddSingleton<GTSyncServerResourceViewModel>();
            services.AddSingleton<GTFreeStyleProjectViewModel>();
            services.AddSingleton<GTCreoPsfKeysViewModel>();
            services.AddSingleton<GTAccessGroupUsageViewModel>();
            services.AddSingleton<GTAuthorizationGroupViewModel>();
            services.AddSingleton<GTUnitViewModel>();
            services.AddSingleton<GTUserGroupRightEntryViewModel>();
            services.AddSingleton<GTUserGroupPrjEntryViewModel>();
            services.AddSingleton<GARDENORLicServerViewModel>();
            services.AddSingleton<GTProjectGroupEntryViewModel>();
            services.AddSingleton<GTConfigAreaViewModel>();
            services.AddSingleton<GTUserNetworkViewModel>();
            services.AddSingleton<GTNetworkViewModel>();
            services.AddSingleton<GTCreoViewModel>();
            services.AddSingleton<GTSyncServerViewModel>();
            services.AddSingleton<GTStoolsClientViewModel>();
            services.AddSingleton<GTGroupViewModel>();

            // Mapping the abstract type to the admin class means anything asking for
            // GTAbstractMainViewModel, including the MainViewModel property, receives the admin
            // implementation.
            services.AddSingleton<GTAbstractMainViewModel, GTAdminMainViewModel>();
            // The factory runs on the first request and gives the status bar its own new
            // GTSyncResultHolder. The holder is not registered in the container, so other services
            // cannot obtain that same object from it.
            services.AddSingleton<GTAbstractClientStatusBarViewModel>(_ => new GTStatusBarAdminModelView { SyncResultHolder = new GTSyncResultHolder() });
            
            services.AddSingleton<GTGroupingViewModel>();
            services.AddSingleton<GTProjectGroupingViewModel>();
            services.AddSingleton<GTAnalyzeCreoMainViewModel>();
            services.AddSingleton<GTCreoLicServerViewModel>();
            services.AddSingleton<GTPtcLicServerViewModel>();
            services.AddSingleton<GTPsfGroupViewModel>();
            services.AddSingleton<GTBorrowInfo>();
            services.AddSingleton<GTLocalInfo>();
            services.AddSingleton<GTUnitsViewModel>();
            services.AddSingleton<GTLicenseContextViewModel>();
            services.AddSingleton<GTRoleRightViewModel>();
            services.AddSingleton<GTSyncInfo>();
            services.AddSingleton<GTGroupViewModel>();
            services.AddSingleton<GTProjectRegistry>();
            services.AddSingleton<GTConfigGroupsViewModel>();
            services.AddSingleton<GTUserGroupEntryViewModel>();
            services.AddSingleton<GTComputerGroupEntryViewModel>();
            services.AddSingleton<GTPrjEnvSettingsViewModel>();
            services.AddSingleton<GTEnvSettingsViewModel>();
            services.AddSingleton<GTModelingProjectViewModel>();
            services.AddSingleton<GTSolidWorksProjectViewModel>();
            services.AddSingleton<GTLicenseInfoViewModel>();
            services.AddSingleton<GTSwLicServerViewModel>();
            services.AddSingleton<GTInventorProjectViewModel>();
            services.AddSingleton<GTAutoCadProjectViewModel>();
            services.AddSingleton<GTAuthGroupEntryViewModel>();
            services.AddSingleton<GTAuthUserViewModel>();
            services.AddSingleton<GTMainServerConfigViewModel>();
            services.AddSingleton<GTDraggableProjectViewModel>();
            services.AddSingleton<GTPrjTreeViewModel>();
            // Any registered type that takes IDialogCoordinator in its constructor gets MahApps'
            // DialogCoordinator injected, shared as one singleton.
            services.AddSingleton<IDialogCoordinator, DialogCoordinator>();

            // The built provider goes back to the constructor, which hands it to
            // Ioc.Default.ConfigureServices.
            return services.BuildServiceProvider();
        }

        /// <summary>
        /// Registers a subset of the admin types: the admin-only view models, such as the network,
        /// sync server, unit tree and authorization ones, are left out, so their locator properties
        /// return null in this mode.
        /// </summary>
        private static IServiceProvider ConfigureStarterServices()
        {
            ServiceCollection services = new();

            // model only because transient locator member access each property each time
            services.AddSingleton<GTCreoProjectViewModel>();

            // Same abstract-to-concrete mapping as in the admin set, but with the starter main
            // view model.
            services.AddSingleton<GTAbstractMainViewModel, GTStarterMainViewModel>();
            // As in the admin set, the status bar is built by a factory with its own
            // GTSyncResultHolder, here using the starter status bar class.
            services.AddSingleton<GTAbstractClientStatusBarViewModel>(_ => new GTStatusBarStarterModelView { SyncResultHolder = new GTSyncResultHolder() });
            services.AddSingleton<GTSelectedInfoHelper>();
            services.AddSingleton<GTGroupingViewModel>();
            services.AddSingleton<GTProjectGroupingViewModel>();
            services.AddSingleton<GTAnalyzeCreoMainViewModel>();
            services.AddSingleton<GTCreoLicServerViewModel>();
            services.AddSingleton<GTPtcLicServerViewModel>();
            services.AddSingleton<GTPsfGroupViewModel>();
            services.AddSingleton<GTBorrowInfo>();
            services.AddSingleton<GTLocalInfo>();
            services.AddSingleton<GTUnitsViewModel>();
            services.AddSingleton<GTLicenseContextViewModel>();
            services.AddSingleton<GTRoleRightViewModel>();
            services.AddSingleton<GTSyncInfo>();
            services.AddSingleton<GTGroupViewModel>();
            services.AddSingleton<GTProjectRegistry>();
            services.AddSingleton<GTConfigGroupsViewModel>();
            services.AddSingleton<GTUserGroupEntryViewModel>();
            services.AddSingleton<GTComputerGroupEntryViewModel>();
            services.AddSingleton<GTPrjEnvSettingsViewModel>();
            services.AddSingleton<GTEnvSettingsViewModel>();
            services.AddSingleton<GTModelingProjectViewModel>();
            services.AddSingleton<GTSolidWorksProjectViewModel>();
            services.AddSingleton<GTLicenseInfoViewModel>();
            services.AddSingleton<GTSwLicServerViewModel>();
            services.AddSingleton<GTInventorProjectViewModel>();
            services.AddSingleton<GTAutoCadProjectViewModel>();
            // The dialog coordinator is registered here too, so starter-mode types that depend on
            // IDialogCoordinator resolve the same way as in admin mode.
            services.AddSingleton<IDialogCoordinator, DialogCoordinator>();

            // The provider is kept in a local so it can be returned after the dispatch call below.
            ServiceProvider cache = services.BuildServiceProvider();

            // The lambda reads Ioc.Default rather than the local provider, and its result is
            // discarded; its effect is creating the main view model singleton and its
            // dependencies. It relies on Ioc.Default being configured by the time it runs, and
            // that happens only after this method returns to the constructor.
            GTDispatcherHelper.CheckBeginInvokeOnUI
            (
                () => Ioc.Default.GetService<GTAbstractMainViewModel>()
            );

            // Returned to the constructor, which installs it as the Ioc.Default provider.
            return cache;
        }
    }
}
