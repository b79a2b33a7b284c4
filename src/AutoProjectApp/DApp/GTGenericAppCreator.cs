/*
 * Builds the admin, info and custom WPF views for an app view model, creating the info and custom
 * views by reflection through constructors that take the model. The custom view is built on the
 * first read of Cui and cached, except in admin state, where it is null. Reads of AdmUi go through
 * CreateAdminUi, which caches a default admin control unless a subclass overrides it or sets AdmUi
 * first. Each context object comes lazily from the shared context provider on first use.
 */
using GARDENOR;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.Generic.UI.Admin;
using GARDENOR.ValidationContext;
using System.Windows;

namespace AutoProjectApp.DApp;

public abstract class
    GTGenericAppUiCreator<Csd, Inf, M> : IGTAppUiCreator
    where Csd : UIElement where Inf : UIElement where M : GTAppViewModel
{
    protected readonly M Model;
    private readonly System.Lazy<GTGlobals> _globalsLazy = GARDENOR.Context.GTContextProvider.LazyLoadContext.Globals;

    private readonly System.Lazy<GTStarterContext> _starterContextLazy =
        GARDENOR.Context.GTContextProvider.LazyLoadContext.StarterContext;
    
    private readonly System.Lazy<GTSutDatabaseContext> _sutDbContextLazy =
        GARDENOR.Context.GTContextProvider.LazyLoadContext.SutDbContext;
    
    private readonly System.Lazy<GTSyncContext> _syncContextLazy = GARDENOR.Context.GTContextProvider.LazyLoadContext.SyncContext;
    
    private readonly System.Lazy<GTUserContext> _userContextLazy = GARDENOR.Context.GTContextProvider.LazyLoadContext.UserContext;
    
    private readonly System.Lazy<GTUserDatabaseContext> _userDbContextLazy =
        GARDENOR.Context.GTContextProvider.LazyLoadContext.UserDatabaseContext;
    
    private readonly System.Lazy<GTValidationContext> _validationContextLazy =
        GARDENOR.Context.GTContextProvider.LazyLoadContext.ValidationContext;

    protected GTGenericAppUiCreator(M model)
    {
        Model = model;
    }

    private System.Windows.UIElement _admUi;

    private System.Windows.UIElement _cui;

    public System.Windows.UIElement AdmUi
    {
        // Reading AdmUi calls the virtual CreateAdminUi, so an override decides the value; the
        // setter only fills the cache used by the base implementation.
        get => CreateAdminUi();
        protected set => _admUi = value;
    }

    protected GARDENOR.Context.GTAppContext AppContext => GARDENOR.Context.GTContextProvider.AppContext;

    public System.Windows.UIElement Cui
    {
        get => _cui ??= InitCustomView();
        private set => _cui = value;
    }

    protected GTGlobals Globals => _globalsLazy.Value;

    protected GTStarterContext StarterContext => _starterContextLazy.Value;

    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    protected GTSyncContext SyncContext => _syncContextLazy.Value;

    protected GTUserContext UserContext => _userContextLazy.Value;
    protected GTUserDatabaseContext USerDbContext => _userDbContextLazy.Value;

    protected GTValidationContext ValidationContext => _validationContextLazy.Value;

    public System.Windows.UIElement CreateInfoUi(object model)
    {
        // Inf needs a public constructor taking the model, or Activator throws; an argument that
        // is not an M fails the cast with an InvalidCastException.
        return (Inf)System.Activator.CreateInstance(typeof(Inf), new object[] { (M)model });
    }

    protected virtual System.Windows.UIElement CreateAdminUi()
    {
        return _admUi ??= new GTGenericAdminControl();
    }


    protected virtual Csd InitCustomView()
    {
        // In admin state this returns null, and because Cui caches with ??=, a null result is not
        // kept and the check runs again on every read.
        if (AppContext.AppStatus.Contains(Shared.AppStatus.GTAppStates.Admin))
        {
            return default;
        }

        while (Model is null) System.Threading.Thread.Sleep(10);

        return (Csd)System.Activator.CreateInstance(typeof(Csd), new object[] { Model });
    }
}
