/*
 * Holds starter-wide state and runs the licence and advanced-extension checks. Configure starts
 * the licence setup in the background; that setup creates the licence manager once and replaces
 * the scheduler's licence job with a new one. The GARDENOR status flags are read lazily from the
 * database into a cache, which ResetGardenorStati or the upgrade dialog clears.
 * CheckAdvancedExtensions passes straight through when the AdvancedExt flag is set. Otherwise it
 * asks the user through GTMessenger and can upgrade the database before calling back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARDENOR.Auth;
using GARDENOR.Context;
using GARDENOR.Core.DApp;
using GARDENOR.License;
using GARDENOR.Shared.Lics;
using GARDENOR.Shared.Quartz;
using GARDENOR.Sync;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Shared.Config;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.ValidationContext;

/// <summary>
/// Shared starter state: the app definition builder, the auth provider, borrowed licences, cached
/// GARDENOR status flags and the licence manager with its scheduled licence job.
/// </summary>
public class GTStarterContext : IGTStarterContext
{
    private readonly GTAppContext AppContext = GTContextProvider.AppContext;

    private GTAppDefinitionBuilder _appDefBuilder;
    private IGTAuthProvider _authProviderHandler;
    private GTBorrowedLicHolder _borrowedLicHolder;

    private List<GTGardenorStatus> _gardenorStati;
    private GTLicenseManager _licenseManager;
    

    protected GTAbstractConfig ConfigImpl;
    public GTLicenseManager LicenseManager;

    public GTStarterContext(GTAppContext appContext)
    {
        // The configuration is built once here from the injected app context and never replaced.
        ConfigImpl = new GTConfig(appContext);
    }

    public GTAppDefinitionBuilder AppDefBuilder => _appDefBuilder ?? (_appDefBuilder = new GTAppDefinitionBuilder());

    public bool AuthChanged { get; set; }

    public IGTAuthProvider AuthProviderHandler
    {
        get { return _authProviderHandler; }
        set
        {
            // When AuthChanged is set, the SUT database is saved before the provider is replaced.
            // This also creates the SUT database context if it does not exist yet, and AuthChanged
            // is not cleared here.
            if (AuthChanged)
                GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.SaveBeforeAuthChange();

            _authProviderHandler = value;
        }
    }

    public GTBorrowedLicHolder BorrowedLicHolder => _borrowedLicHolder ?? (_borrowedLicHolder = new GTBorrowedLicHolder());

    public GTAbstractConfig Config => ConfigImpl;

    public List<GTGardenorStatus> GardeNorStati
    {
        // Built on first read and cached until ResetGardenorStati clears it.
        get { return _gardenorStati ?? (_gardenorStati = ResolveGardenorAppStati()); }
    }

    public async Task Configure()
    {
        var builder = AppDefBuilder;
        // InitLicManagerAsync is not awaited, so Configure returns before the licence manager and
        // the job are set up.
        InitLicManagerAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Runs the setup on the UI dispatcher. An existing licence manager is reused, and the
    /// "gardenor:licDebug" argument only counts when the first one is created.
    /// </summary>
    private async Task InitLicManagerAsync()
    {
        await Task.Run(() =>
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Only the first call creates the manager; the public LicenseManager field is
                // pointed at the cached instance on every call.
                LicenseManager = _licenseManager ??
                                 (_licenseManager =
                                     new GTLicenseManager(
                                         !AppContext.CmdArgs.GetCmdArg("gardenor:licDebug").IsEmpty()));

                // Stopping the previous job first keeps a single licence job scheduled when this
                // runs again.
                if (GTQuartzScheduler.GetInstance().LicenseController != null)
                    GTQuartzScheduler.GetInstance().StopJob(GTQuartzScheduler.GetInstance().LicenseController.JobKey);


                GTQuartzScheduler.GetInstance().LicenseController = new GTLicenseCloudRouteProvider();
                // Wait blocks inside the dispatched callback until the scheduler has started the
                // job.
                GTQuartzScheduler.GetInstance().StartJobAsync(GTQuartzScheduler.GetInstance().LicenseController.Job,
                    GTQuartzScheduler.GetInstance().LicenseController.Trigger, true).Wait();
            });
        });
    }


    /// <summary>
    /// The next GardeNorStati read loads the flags from the database again.
    /// </summary>
    public void ResetGardenorStati()
    {
        _gardenorStati = null;
    }

    private List<GTGardenorStatus> ResolveGardenorAppStati()
    {
        try
        {
            // Keeps a status only when its TxtValue is empty and its IntValue is 1. A row with
            // IntValue 1 and TxtValue "x" is dropped, as is a row with IntValue 0 and empty text.
            var stati = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetAllGardenorStati()
                .Where(status => status.TxtValue.IsEmpty() && status.IntValue == 1).Select(status => status.GardenorStatusType)
                .ToList();


            return stati;
        }
        catch
        {
            // Any database error yields an empty list, which GardeNorStati then caches until
            // reset.
            return new List<GTGardenorStatus>(0);
        }
    }

    public void CheckAdvancedExtensions(string title, string msg, Action<MessageDialogResult> action)
    {
        try
        {
            // With AdvancedExt present, the callback gets Affirmative without a dialog. A missing
            // flag, or any error while reading the flags, shows the dialog instead.
            if (!GardeNorStati.Contains(GTGardenorStatus.AdvancedExt))
            {
                WarnUserAdvExt(title, msg, action);
                return;
            }
        }
        catch
        {
            WarnUserAdvExt(title, msg, action);
            return;
        }

        action.Invoke(MessageDialogResult.Affirmative);
    }

    private void WarnUserAdvExt(string title, string msg, Action<MessageDialogResult> action)
    {
        GTMessenger.Send(
            new GTAskUserMessage(title, msg, MessageDialogStyle.AffirmativeAndNegative, ret =>
                {
                    // Only an affirmative answer upgrades: the database is saved first and then
                    // extended, and a failure in the extension step is swallowed.
                    if (ret == MessageDialogResult.Affirmative)
                    {
                        GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.SaveBeforeUpgrade();
                        try
                        {
                            GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.MakeAdvancedExtensions();
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                    // The caller's callback gets the user's answer in every case, including a
                    // negative one.
                    action.Invoke(ret);
                    // Clears the cache so the next GardeNorStati read loads the flags from the database
                    // again.
                    _gardenorStati = null;
                    ResolveGardenorAppStati();
                    // Listeners are told the subscription status may have changed after the
                    // upgrade attempt.
                    GTMessenger.Send<GTSubscriptionStatusChangedMessage>();
                },
                GTAskUserMessage.OkCancelDialogSettings));
    }
}
