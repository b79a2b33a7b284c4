/*
 * Base WPF control for settings menus, giving derived menus the shared application contexts and a
 * few common click handlers. Each context field holds a Lazy taken from
 * GTContextProvider.LazyLoadContext, and the matching protected property reads its Value. The
 * handlers either hand a link to the shell or send a messenger message, so the actual shutdown or
 * re-login is done by whoever receives it.
 */
namespace GARDENOR.Shared.UI;

using System;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.ValidationContext;
using global::Database.Model.Templates.System;
using global::Shared.Extensions;
using global::Shared.Messages;
using global::Shared.Messages.Impl;
using global::Shared.ViewModel;

public abstract class GTAbstractSettingsMenu : UserControl
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

    #region Fields

    private readonly System.Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

    private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;

    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;

    // ReSharper disable once InconsistentNaming
    private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

    private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

    #endregion

    #region Properties

    /// <summary>
    /// Each property reads Lazy.Value, so the context is created on its first read if it does not
    /// exist yet, not when the control is constructed.
    /// </summary>
    protected GTGlobals Globals => this._globalsLazy.Value;

    protected GTStarterContext StarterContext => this._starterContextLazy.Value;

    protected GTSutDatabaseContext SutDbContext => this._sutDbContextLazy.Value;

    protected GTSyncContext SyncContext => this._syncContextLazy.Value;

    protected GTUserContext UserContext => this._userContextLazy.Value;

    protected GTUserDatabaseContext UserDbContext => this._userDbContextLazy.Value;

    protected GTValidationContext ValidationContext => this._validationContextLazy.Value;

    #endregion

    #region Methods

    /// <summary>
    /// True only when system env record 1 has an AuthProvider that IsEmpty rejects and that is not
    /// exactly "Windows User". The comparison is case-sensitive, so a provider of "windows user"
    /// would still allow switching.
    /// </summary>
    protected bool CanSwitchUser()
    {
        var autnType = this.SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L)?.AuthProvider;

        return !autnType.IsEmpty() && autnType != "Windows User";
    }

    protected static void EnterConstructionMode()
    {
        GTAbstractMainViewModel.EnterConstructionMode();
    }

    /// <summary>
    /// UseShellExecute is set so the shell opens the link with its default handler instead of
    /// treating it as an executable. A failure is logged, with its details at Debug level, and is
    /// not rethrown, so the click handler does not throw.
    /// </summary>
    protected void OpenKnowledgeBase(object sender, RoutedEventArgs e)
    {
        var url = "https://knowledgebase.example/";

        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                              {
                                  FileName = url,
                                  UseShellExecute = true
                              });
        }
        catch (Exception ex)
        {
            Logger.Info("GENIUS TOOLS Knowledge Base could not be opened.");
            Logger.Debug(ex);
        }
    }

    /// <summary>
    /// Only sends the shutdown message; closing is done by its receivers.
    /// </summary>
    protected void ReallyClose(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send<GTShutdownMessage>();
    }

    /// <summary>
    /// Only sends the re-login message; the user switch itself is done by its receivers.
    /// </summary>
    protected void SwitchUser(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send<GTReLoginMessage>();
    }

    #endregion
}
