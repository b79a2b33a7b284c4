/*
 * Manages application licensing against a network license server through a native library that the
 * constructor extracts beside the executable. The constructor resolves the server and probes the
 * main feature, then subscribes to messenger events for settings changes, database loads,
 * borrowing, returning and shutdown. CheckLicense tests a feature under a timeout and caches each
 * result per feature, while CheckOutLicense takes features and records failures on the license
 * context. When the server is unreachable, both fall back to a fail-safe hash from the user
 * database or to education licenses. Outcomes are published as application status messages, and a
 * single-permit semaphore serializes the native calls and the shared fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.Lics;
using GARDENOR.Shared.Quartz;
using GARDENOR.Shared.Util;
using GARDENOR.Shared.ViewModel.StatusBar;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using NLog;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.License;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Starter.License;
using Shared.Util;

namespace GARDENOR.License
{
   public class GTLicenseManager : IDisposable
   {
      /// <summary>
      /// Both contexts are resolved only on first use, so building this manager does not force them
      /// to load.
      /// </summary>
      private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
      /// <summary>
      /// Per-feature results of CheckLicense, keyed by feature name; entries stay until
      /// ClearLicCache is called.
      /// </summary>
      private readonly Dictionary<string, bool> _lastLicenseStatus;
      private readonly GTLicenseHolder _licHolder;
      /// <summary>
      /// One permit, so only one native license call or state update on this manager runs at a
      /// time.
      /// </summary>
      private readonly SemaphoreSlim _semaphore;

      private readonly Lazy<GTStarterContext> _starterContextLazy =
         GTContextProvider.LazyLoadContext.StarterContext;

      /// <summary>
      /// The loud flag picks the native entry points without the _silence suffix for every checkout
      /// and test call.
      /// </summary>
      public GTLicenseManager(bool loud)
      {
         _lastLicenseStatus = new Dictionary<string, bool>();
         _licHolder = new GTLicenseHolder();
         _semaphore = new SemaphoreSlim(1);
         _loud = loud;
         _errorTranslator = new GTFlexErrorTranslate();
         try
         {
            // The embedded library is written next to the executable under DllName, because the
            // imported entry points below load it by that file name on their first call. A write
            // failure is logged and construction continues.
            GTResourceExtractor.Extract(Properties.Resources.gt_user_x86e_win64,
               GTPathUtil.GetParentDirectory(GTAppUtil.GetExecutable()), DllName, true);
         }
         catch (Exception e)
         {
            Logger.Error("Can not write {0}.", DllName);
            Logger.Debug(e);
         }

         // Runs before the message registrations, so the server is resolved and the main feature
         // probed once during construction.
         CheckLicenseMode();
         GTMessenger.Register<GTPersonalSettingsChanged>(this, CheckLicenseServerChanged);
         GTMessenger.Register<GTDatabaseLoaded>(this, CheckLicenseMode);
         GTMessenger.Register<GTDbAfterSaveMessage>(this, CheckLicenseMode);
         GTMessenger.Register<GTPreShutdownMessage>(this, UnLoad);
         GTMessenger.Register<GTBorrowLicenseMessage>(this, BorrowLicenses);
         GTMessenger.Register<GTReturnBorrowedLicenses>(this, ReturnBorrowedLicenses);
         GTMessenger.Register<GTAppDefinitionBuildedMessage>(this, ResetIsOnFailSafe);
      }

      /// <summary>
      /// Each native entry point returns an int answer. Callers treat 1 as success and pass other
      /// codes to the error translator for a message.
      /// </summary>
      [DllImport(DllName, EntryPoint = "CheckoutLicense")]
      private static extern int CheckoutLicense(string feature, string version, string server);

      [DllImport(DllName, EntryPoint = "CheckoutLicense_silence")]
      private static extern int CheckoutLicense_silence(string feature, string version, string server);

      [DllImport(DllName, EntryPoint = "Goodbye")]
      private static extern int Goodbye(bool returnAllFeatures);

      [DllImport(DllName, EntryPoint = "Greetings")]
      private static extern int Greetings(string server);

      [DllImport(DllName, EntryPoint = "ReturnBorrowedLicense")]
      private static extern int ReturnBorrowedLicense(string feature, string display, string server);

      [DllImport(DllName, EntryPoint = "TestLicense")]
      private static extern int TestLicense(string feature, string version, string server);

      [DllImport(DllName, EntryPoint = "TestLicense_silence")]
      private static extern int TestLicense_silence(string feature, string version, string server);

      [DllImport(DllName, EntryPoint = "BorrowLicense")]
      private static extern int BorrowLicense(string dateString, string feature, string version, string server);

      [DllImport(DllName, EntryPoint = "CheckinLicense")]
      private static extern int CheckinLicense(string feature, string version, string server);

      #region Fields

      /// <summary>
      /// Must equal the file name used by ResourceExtractor in the constructor and by every
      /// DllImport attribute.
      /// </summary>
      private const string DllName = "gt_user_x86e_win64.dll";
      private readonly GTFlexErrorTranslate _errorTranslator;
      private readonly bool _loud;
      private bool _disposed;
      /// <summary>
      /// Hash taken from the user database by CheckFailSafeLicense; a non-null value means a
      /// fail-safe license is held, and a successful server answer sets it back to null.
      /// </summary>
      private string _failSafeLicense;
      /// <summary>
      /// Set by CheckLicense when it falls back to fail-safe or education. While true, CheckLicense
      /// passes controlled contexts without asking the server, until an app-definition-built
      /// message resets it.
      /// </summary>
      private bool _isOnFailSafe;
      private string _licServer;
      /// <summary>
      /// Answer from testing the main feature in CheckLicenseMode or CheckLicenseServerChanged.
      /// CheckLicense reads it to skip the server when it was already unreachable.
      /// </summary>
      private int _mainAnswer;
      #endregion

      #region Properties
      private GTAppContext AppContext => GTContextProvider.AppContext;

      /// <summary>
      /// Settings record chosen by ResolveLicServer. If no settings match, it keeps the record from
      /// the previous resolution.
      /// </summary>
      public GARDENORLicServer CreoLicServerDto { get; private set; }

      private GTGlobals Globals => _globalsLazy.Value;

      /// <summary>
      /// Never returns null; an unresolved server reads as an empty string, which the callers treat
      /// as no server.
      /// </summary>
      public string LicServer
      {
         get => _licServer ?? string.Empty;
         private set
         {
            // Rewrites one host name to another before storing. The environment variable receives
            // the value as given, and the license info view model, if registered, shows the stored
            // value.
            _licServer = value.Replace("license.vendor.example", "cl-flexlm-01.vendor.example");
            Environment.SetEnvironmentVariable("GT_LIC_SERVER", value);
            var licenseInfo = Ioc.Default.GetService<GTLicenseInfoViewModel>();
            if (licenseInfo != null)
            {
               licenseInfo.MainServers = _licServer;
            }
         }
      }
      private GTStarterContext StarterContext => _starterContextLazy.Value;



      #endregion
      #region Init

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Goodbye(true) runs on both the dispose and finalizer paths; only the semaphore disposal
      /// depends on disposing, and _disposed makes later calls do nothing.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (_disposed)
         {
            return;
         }

         if (disposing)
         {
            _semaphore?.Dispose();
         }

         Goodbye(true);
         _disposed = true;
      }
      #endregion
      #region Methods

      /// <summary>
      /// Registers both contexts with the holder under the current server, so
      /// CheckProcessHoldsLicense can later match the process.
      /// </summary>
      public void AddProcessToLicContext(IGTLicenseContext licContext, GTAbstractLicenseContext starterContext,
         Process process)
      {
         _licHolder.Add(licContext, LicServer, process);
         _licHolder.Add(starterContext, LicServer, process);
      }

      public static bool CheckBuilderLicense<Lc>(Lc licContext) where Lc : GTAbstractLicenseContext
      {
         return true;
      }

      /// <summary>
      /// Skips the check-in for uncontrolled contexts, an empty server, or Education status
      /// combined with an education license, because those cases never took a server license.
      /// </summary>
      public void CheckInLicense(IGTLicenseContext licContext, string server)
      {
         if (!CheckUnderLicenseControl(licContext) || server.IsEmpty())
         {
            return;
         }

         if (AppContext.AppStatus.Contains(GTAppStates.Education) && licContext.HasEducationLicense())
         {
            return;
         }

         CheckinLic(licContext.GetFeature(), licContext.GetVersion(), server);
      }

      public void CheckInMainLicense(string server)
      {
         if (server.IsEmpty())
         {
            return;
         }

         CheckinLic("gardenor_main", "11.0", server);
      }

      /// <summary>
      /// Returns the cached or freshly tested availability of the context's feature. Uncontrolled
      /// contexts and Admin status always pass. asProcessStart forces a real server test even when
      /// the last main-feature probe found the server unreachable.
      /// </summary>
      public bool CheckLicense(IGTLicenseContext licContext, bool asProcessStart = false)
      {
         if (!CheckUnderLicenseControl(licContext))
         {
            return true;
         }

         // Subscription contexts pass outright while the server is unreachable; other contexts
         // need a fail-safe hash or an education license.
         if (TestAnswerServerNotAvi(_mainAnswer) && !asProcessStart)
         {
            Logger.Warn("License server {0} not available, try fail safe.", LicServer);
            if (licContext is GTSubscriptionLicenseContext)
            {
               return true;
            }

            _isOnFailSafe = CheckFailSafeLicense(licContext.GetFeature(), licContext.HasEducationLicense()) ||
                            CheckEducationLic(licContext);
            return _isOnFailSafe;
         }
         // With global licensing inactive or without servers, only an education license can grant
         // access.
         var mainLicServer = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetCurrentLicServers();
         if (mainLicServer.Active == GTYesNo.No || mainLicServer.MainServers.IsEmpty())
         {
            return CheckEducationLic(licContext);
         }

         int answer = -1;
         // Once on fail-safe, every later controlled context passes without contacting the server.
         if (_isOnFailSafe)
         {
            return true;
         }

         // check license via license server
         try
         {
            _semaphore.Wait();

            // Returning inside the try still runs the finally block, so the semaphore is released
            // on a cache hit.
            if (_lastLicenseStatus.ContainsKey(licContext.GetFeature()))
            {
               return _lastLicenseStatus[licContext.GetFeature()];
            }
            // The native test runs on a worker task so the wait below can bound it.
            var serverTask = Task.Factory.StartNew(() => RequestServer(licContext));
            var timeoutMs = 10 * 1000;
            // Example: licTimeout "5000" gives 5000 ms. "500", "90000" or a non-number (parsed as
            // 0) fall outside 1000 to 60000 and leave 10000 ms.
            if (AppContext.CmdArgs.TryGetValue("gardenor:licTimeout", out var timeoutStr))
            {
               int.TryParse(timeoutStr, out var timeout);
               timeoutMs = timeout < 1000 || timeout > 60000 ? timeoutMs : timeout;
            }

            // In Borrow status the wait is cut to 250 ms, whatever the command line says.
            timeoutMs = AppContext.AppStatus.Contains(GTAppStates.Borrow) ? 250 : timeoutMs;
            serverTask.Wait(timeoutMs);
            if (serverTask.IsCompleted)
            {
               answer = serverTask.Result;
            }
            else
            {
               // A timeout becomes -96, one of the codes TestAnswerServerNotAvi treats as an
               // unreachable server, so it takes the fail-safe path below. An exception leaves
               // answer at -1, which takes the education path instead.
               answer = -96;
            }
         }
         catch (Exception e)
         {
            Logger.Debug(e);
         }
         finally
         {
            _semaphore.Release();
         }

         // Failures are broadcast before the branches below decide the fallback, using the
         // translated text or the raw code.
         if (answer != 1)
         {
            _errorTranslator.TryGetValue(answer, out var msg);
            GTMessenger.Send(new GTFlexLicErrorMessage(msg ?? answer.ToString()));
         }

         // Both the main feature and the application are recorded as failed when no fallback
         // works, and the outcome is cached for the feature.
         if (TestAnswerServerNotAvi(answer))
         {
            Logger.Warn("License server {0} not available, try fail safe.", LicServer);
            _isOnFailSafe = CheckFailSafeLicense(licContext.GetFeature(), licContext.HasEducationLicense()) ||
                            CheckEducationLic(licContext);
            if (!_isOnFailSafe)
            {
               licContext.AddFailedLicense("gardenor_main " + licContext.GetVersion());
               licContext.AddFailedLicense(licContext.ApplicationName + " " + licContext.GetVersion());
            }
            _lastLicenseStatus[licContext.GetFeature()] = _isOnFailSafe;
            return _isOnFailSafe;
         }

         // The server answered but refused. Without Education status, the context's
         // SwitchToEducation decides whether an education license may still be tried.
         if (answer != 1)
         {
            // A false result is cached, so later calls for this feature return false without
            // asking the server.
            if (!AppContext.AppStatus.Contains(GTAppStates.Education) && !licContext.SwitchToEducation())
            {
               _lastLicenseStatus[licContext.GetFeature()] = false;
               return false;
            }

            if (!AppContext.AppStatus.Contains(GTAppStates.FullVersion))
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Education));
            }

            var b = CheckEducationLic(licContext);
            if (!b)
            {
               Logger.Error("Disable application {0}. No license found on server {1}.",
                  licContext.ApplicationName, LicServer);
            }
            else
            {
               Logger.Info(
                  "Using education license for application {0}. No license found on server {1}.",
                  licContext.GetFeature(),
                  LicServer);
            }

            _lastLicenseStatus[licContext.GetFeature()] = b;
            return b;
         }

         // Success drops any fail-safe hash and regenerates the user database hashes before
         // announcing FullVersion.
         _failSafeLicense = null;
         GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.GenerateNewHashes();
         Logger.Info("License found for {0} on server {1}.",
            licContext.GetFeature(),
            LicServer);
         GTMessenger.Send(new GTAddAppStatus(GTAppStates.FullVersion));
         _lastLicenseStatus[licContext.GetFeature()] = true;
         return true;
      }

      /// <summary>
      /// Takes the main feature and the context's feature from the server under the semaphore. It
      /// returns true when both succeed or the fail-safe fallback applies.
      /// </summary>
      public bool CheckOutLicense(IGTLicenseContext licContext)
      {
         try
         {
            _semaphore.Wait();
            // An empty server only adds Education status; the checkout below still runs with the
            // empty server.
            if (LicServer.IsEmpty())
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Education));
            }

            if (!CheckUnderLicenseControl(licContext))
            {
               return true;
            }

            if (AppContext.AppStatus.Contains(GTAppStates.Education) && licContext.HasEducationLicense())
            {
               return true;
            }

            licContext.ResetFailedLicense();
            var answer1 = 1;
            // Starter-app contexts take only their own feature; answer1 stays 1 for them, so the
            // main-feature checks below pass.
            if (licContext is not GTStarterAppLicenseContext)
            {
               answer1 = _loud ? CheckoutLicense("gardenor_main", "11.0", LicServer) :
                  CheckoutLicense_silence("gardenor_main", "11.0", LicServer);
            }

            var answer2 = _loud
               ? CheckoutLicense(licContext.GetFeature(), licContext.GetVersion(), LicServer)
               : CheckoutLicense_silence(licContext.GetFeature(), licContext.GetVersion(), LicServer);

            if (answer2 != 1)
            {
               licContext.AddFailedLicense(licContext.GetFeature() + " " + licContext.GetVersion());
               var msg = _errorTranslator.TryGetValue(answer2, out var error) ? error : answer2.ToString();
               GTMessenger.Send(new GTFlexLicErrorMessage(msg));
            }

            if (answer1 != 1)
            {
               licContext.AddFailedLicense("gardenor_main 11.0");
               var msg = _errorTranslator.TryGetValue(answer1, out var error) ? error : answer1.ToString();
               GTMessenger.Send(new GTFlexLicErrorMessage(msg));
            }

            // Only the context's feature answer decides the fail-safe path. A held hash passes
            // directly; otherwise CheckFailSafeLicense tries to obtain one.
            if (TestAnswerServerNotAvi(answer2) && _failSafeLicense != null)
            {
               return true;
            }

            if (TestAnswerServerNotAvi(answer2) && _failSafeLicense == null)
            {
               return CheckFailSafeLicense(licContext.GetFeature(), licContext.HasEducationLicense());
            }

            // Any remaining refusal fails, and the log lists every failed license collected on the
            // context.
            if (answer2 != 1 || answer1 != 1)
            {
               Logger.Error("No free license(s) {0} on server {1}.", licContext.GetFailedLicenses(), LicServer);
               return false;
            }

            _failSafeLicense = null;
            // Hashes are regenerated only when leaving a fail-safe state.
            if (AppContext.AppStatus.Contains(GTAppStates.FailSafe))
            {

               GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.GenerateNewHashes();
            }

            GTMessenger.Send(new GTAddAppStatus(GTAppStates.FullVersion));
            return true;
         }
         finally
         {
            _semaphore.Release();
         }
      }

      public bool CheckProcessHoldsLicense(IGTLicenseContext licContext)
      {
         return _licHolder.CheckProcessHoldsLicense(licContext);
      }

      public void ClearLicCache()
      {
         _lastLicenseStatus.Clear();
      }

      /// <summary>
      /// The lowercased machine name is passed as the display argument, the same as in
      /// ReturnAllLicenses.
      /// </summary>
      internal void ReturnLicense(GTBorrowedLic lic)
      {
         if (!LicServer.IsEmpty())
         {
            ReturnBorrowedLicense(lic.Name, Environment.MachineName.ToLower(), LicServer);
         }
      }


      /// <summary>
      /// Exceptions from the native check-in are logged at debug level and never reach the caller.
      /// </summary>
      private void CheckinLic(string feature, string version, string server)
      {
         try
         {
            _semaphore.Wait();
            CheckinLicense(feature, version, server);
         }
         catch (Exception e)
         {
            Logger.Debug(e);
         }
         finally
         {
            _semaphore.Release();
         }
      }

      /// <summary>
      /// Admin status exempts every context from licensing.
      /// </summary>
      private bool CheckUnderLicenseControl(IGTLicenseContext licContext)
      {
         return !AppContext.AppStatus.Contains(GTAppStates.Admin) && licContext.IsUnderLicenseControl();
      }

      private int RequestServer(IGTLicenseContext licContext)
      {
         return RequestServer(licContext.GetFeature(), licContext.GetVersion());
      }

      /// <summary>
      /// Tests availability without taking a license, against the current LicServer.
      /// </summary>
      private int RequestServer(string feature, string version)
      {
         return !_loud
            ? TestLicense_silence(feature, version, LicServer)
            : TestLicense(feature, version, LicServer);
      }

      private void ResetIsOnFailSafe(object recipient, GTAppDefinitionBuildedMessage obj)
      {
         _isOnFailSafe = false;
      }

      /// <summary>
      /// A licServer command-line argument wins and announces FullVersion at once. Otherwise a
      /// unit's personal server is used, and the global settings only when no unit matched.
      /// </summary>
      private string ResolveLicServer()
      {
         var cmdArg = AppContext.CmdArgs.ContainsKey("gardenor:licServer");
         if (cmdArg)
         {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.FullVersion));
            return AppContext.CmdArgs.GetCmdArg("gardenor:licServer");
         }

         var servers = this.Globals.CurrentUnits;
         var licServer = string.Empty;

         // The loop does not stop at a match, so the last active unit with servers wins. For
         // example, with units A and B both matching, B's servers and record are kept.
         foreach (var unit in servers)
         {
            var licSrvPersSettings = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetGardenorLicServer(unit.Unit.IntSysEnvId.GetValueOrDefault());
            if (licSrvPersSettings != null && !licSrvPersSettings.MainServers.IsEmpty() && licSrvPersSettings.Active == GTYesNo.Yes)
            {
               licServer = licSrvPersSettings.MainServers;
               this.CreoLicServerDto = licSrvPersSettings;
            }
         }
         var globalLicensingSettings = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetCurrentLicServers();

         
         // Global settings apply only if active and non-empty; otherwise the result stays empty,
         // which callers treat as no server.
         if (licServer.IsEmpty() && (globalLicensingSettings.Active == GTYesNo.Yes && !globalLicensingSettings.MainServers.IsEmpty()))
         {
            licServer = globalLicensingSettings.MainServers;
            this.CreoLicServerDto = globalLicensingSettings;
         }

         return licServer;
      }

      /// <summary>
      /// Returns borrowed features for every license context type and for borrow entries in the
      /// current user's registry. Borrow status is removed only when no marked entries remain
      /// afterwards.
      /// </summary>
      private void ReturnAllLicenses()
      {
         try
         {
            _semaphore.Wait();
            var licenses = GTClassUtil.GetInstancesForType<GTAbstractLicenseContext>(typeof(GTAbstractLicenseContext));

            var streamKey = @"Software\FLEXlm License Manager\Borrow\";
            foreach (var license in licenses)
            {
               // Return codes from this pass over the context types are not inspected; the
               // registry pass below logs its failures.
               ReturnBorrowedLicense(license.GetFeature(), Environment.MachineName.ToLower(), LicServer);
            }

            var borrowInfo = GTRegistryReaderUtil.ReadCurrentUser(streamKey, false);

            // Keeps value names containing the marker that split into exactly three dash-separated
            // parts; the third part is the feature returned. For example, a name "a-b-c" returns
            // "c".
            var borrowedIds = borrowInfo.GetValueNames()
               .Where(x => x.Contains("d8801022"))
               .Select(valueName => valueName.Split('-'))
               .Where(splitted => splitted.Length == 3);

            foreach (var borrowLicName in borrowedIds)
            {
               var answer = ReturnBorrowedLicense(borrowLicName[2], Environment.MachineName.ToLower(), LicServer);
               if (answer != 1)
               {
                  _errorTranslator.TryGetValue(answer, out var errMessage);
                  Logger.Error("Return of {0} failed with error: {1}", borrowLicName[2], errMessage ?? "unknown");
               }
            }

            // Marked entries that are still present mean a return failed. The user is told, and
            // the early return keeps Borrow status.
            if (Array.Exists(borrowInfo.GetValueNames(), x => x.Contains("d8801022")))
            {
               GTMessenger.Send(new GTAskUserMessage("GT_Flex_Return_Borrow_Error_Title",
                  "GT_Flex_Return_Borrow_Error_Msg", MessageDialogStyle.Affirmative,
                  GTAskUserMessage.OkCancelDialogSettings));
               return;
            }
         }
         catch
         {
            return;
         }
         finally
         {
            _semaphore.Release();
         }

         // An exception also returns early through the catch, so this point is reached only after
         // all marked entries are gone.
         AppContext.AppStatus.RemoveBorrow();
         GTMessenger.Send(new GTAddAppStatus(GTAppStates.FullVersion));
      }

      private void ReturnBorrowedLicenses(object recipient, GTReturnBorrowedLicenses obj)
      {
         ReturnAllLicenses();
      }

      /// <summary>
      /// These codes, including the -96 that CheckLicense assigns on timeout, are the ones every
      /// caller treats as an unreachable server.
      /// </summary>
      private static bool TestAnswerServerNotAvi(int answer)
      {
         return answer == -139 || answer == -96 || answer == -15;
      }

      /// <summary>
      /// Waits at most one second for the semaphore, then stops the scheduler's license controller
      /// and returns all features through the native Goodbye. It runs on pre-shutdown and when the
      /// server changes.
      /// </summary>
      private void UnLoad(object recipient, GTPreShutdownMessage obj)
      {
         try
         {
            _semaphore.Wait(TimeSpan.FromMilliseconds(1000));
            GTQuartzScheduler.GetInstance().LicenseController.Stop();
            Goodbye(true);
         }
         catch (Exception e)
         {
            Logger.Debug(e);
         }
         finally
         {
            _semaphore.Release();
         }
      }

      ~GTLicenseManager()
      {
         Dispose(true);
      }


      /// <summary>
      /// The expiry is now plus obj.Days, formatted as day, abbreviated month and four-digit year
      /// with the invariant culture, so month names do not depend on the user's locale.
      /// </summary>
      private void BorrowLicenses(object recipient, GTBorrowLicenseMessage obj)
      {
         try
         {
            _semaphore.Wait();
            var borrowDate = DateTime.Now;
            borrowDate = borrowDate.AddDays(obj.Days);
            // The starter-app feature is borrowed only when the starter status includes
            // AdvancedExt.
            if (StarterContext.GardeNorStati.Contains(GTGardenorStatus.AdvancedExt))
            {
               var starterAppLicense = new GTStarterAppLicenseContext();
               BorrowLicense(borrowDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture),
                  starterAppLicense.GetFeature(), starterAppLicense.GetVersion(), LicServer);
            }


            // Each key constant is borrowed at version 11.0. The returned codes are not inspected,
            // and Borrow status is sent once the loop ends.
            var licKeys = GetAllLicenseKeys();
            foreach (var licKey in licKeys)
            {
               var errorCode = BorrowLicense(borrowDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture),
                  licKey, "11.0", LicServer);
            }

            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Borrow));
         }
         finally
         {
            _semaphore.Release();
         }
      }

      /// <summary>
      /// Reflection collects public static const string fields whose names end in Key, inherited
      /// ones included, and returns their values.
      /// </summary>
      public static List<string> GetAllLicenseKeys()
      {
         FieldInfo[] fields = typeof(GTLicKeys).GetFields(BindingFlags.Public |
                                                          BindingFlags.Static | BindingFlags.FlattenHierarchy);
         return fields.Where(fi => fi.IsLiteral && !fi.IsInitOnly && fi.FieldType == typeof(string) && fi.Name.EndsWith("Key")).Select(x => (string)x.GetRawConstantValue()).ToList();
      }

      /// <summary>
      /// Sets the status from existing borrow entries in the registry. A test answer of 1 means
      /// Borrow, and 0 returns everything; any other answer changes nothing.
      /// </summary>
      private void CheckBorrowing()
      {
         if (LicServer.IsEmpty())
         {
            return;
         }

         try
         {
            var streamKey = @"Software\FLEXlm License Manager\Borrow\";

            var borrowInfo = GTRegistryReaderUtil.ReadCurrentUser(streamKey, false);
            // A missing key or no marked value names means nothing is borrowed, so no status
            // changes.
            if (borrowInfo == null ||
                !Array.Exists(borrowInfo.GetValueNames(), x => x.Contains("d8801022")))
            {
               return;
            }

            var creocontext = new GTCreoLicenseContext();


            var answer = TestLicense_silence(creocontext.GetFeature(), creocontext.GetVersion(),
               LicServer);
            if (answer == 1)
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Borrow));
            }
            else if (answer == 0)
            {
               // After the return, entries that are still marked leave the application in
               // Education status.
               ReturnAllLicenses();
               if (!Array.Exists(GTRegistryReaderUtil.ReadCurrentUser(streamKey, false).GetValueNames(),
                      x => x.Contains("d8801022")))
               {
                  return;
               }

               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Education));
            }
         }
         catch (Exception e)
         {
            Logger.Error(e.Message);
         }
      }

      private static bool CheckEducationLic(IGTLicenseContext licContext)
      {
         return licContext.HasEducationLicense();
      }

      /// <summary>
      /// The file argument is used only in the log message. A held hash passes immediately;
      /// otherwise one is requested from the user database.
      /// </summary>
      private bool CheckFailSafeLicense(string file, bool hasEducation)
      {
         if (_failSafeLicense != null)
         {
            Logger.Warn("Using failsafe license.");
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.FailSafe));
            return true;
         }

         // A null hash means no fail-safe license is available. Education status is then added
         // only when the caller has an education license.
         var hash = GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.CheckOutLicense();
         if (hash == null)
         {
            if (hasEducation)
            {
               Logger.Error("Using education mode for {0}.", file);
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Education));
            }

            return false;
         }

         GTMessenger.Send(new GTAddAppStatus(GTAppStates.FailSafe));
         _failSafeLicense = hash.Hash;

         return true;
      }

      /// <summary>
      /// Re-resolves the server and re-probes the main feature when a database finishes loading.
      /// </summary>
      private void CheckLicenseMode(object recipient, GTDatabaseLoaded obj)
      {
         CheckLicenseMode();
      }

      private void CheckLicenseMode(object recipient, GTDbAfterSaveMessage obj)
      {
      }

      /// <summary>
      /// Same flow as CheckLicenseMode, except that it unloads first when the server changed and
      /// only sets Education status when the server is unreachable, without trying fail-safe.
      /// </summary>
      private void CheckLicenseServerChanged(object recipient, GTPersonalSettingsChanged message)
      {
         try
         {
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
               return;
            }

            _semaphore.Wait();
            var newLicServer = ResolveLicServer();

            // A different server triggers UnLoad before the new value is stored, so the native
            // library returns features to the old server.
            if (!LicServer.Equals(newLicServer))
            {
               UnLoad(null, null);
            }

            LicServer = newLicServer;

            // Early Return, if no License Server has found
            if (LicServer.IsEmpty())
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Education));
               return;
            }

            Greetings(LicServer);

            _mainAnswer = RequestServer("gardenor_main", "11.0");

            // Only 1 announces FullVersion; other answers that are not unreachable codes change no
            // status here.
            if (_mainAnswer <= 0 && TestAnswerServerNotAvi(_mainAnswer))
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Education));
            }
            else if (_mainAnswer == 1)
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.FullVersion));
            }

            CheckBorrowing();
         }
         catch (Exception e)
         {
            Logger.Debug(e);
         }
         finally
         {
            _semaphore.Release();
         }
      }

      /// <summary>
      /// Resolves the server, greets it and tests the main feature, storing the answer in
      /// _mainAnswer for CheckLicense. Admin status skips all of this.
      /// </summary>
      private void CheckLicenseMode()
      {
         try
         {
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
               return;
            }

            _semaphore.Wait();
            LicServer = ResolveLicServer();

            // Early Return, if no License Server has found
            if (LicServer.IsEmpty())
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.Education));
               return;
            }


            Greetings(LicServer);

            _mainAnswer = RequestServer("gardenor_main", "11.0");

            // An unreachable server tries the fail-safe hash instead of setting Education status
            // directly.
            if (_mainAnswer <= 0 && TestAnswerServerNotAvi(_mainAnswer))
            {
               CheckFailSafeLicense("gardenor_main", false);
            }
            else if (_mainAnswer == 1)
            {
               GTMessenger.Send(new GTAddAppStatus(GTAppStates.FullVersion));
            }

            CheckBorrowing();
         }
         catch (Exception e)
         {
            Logger.Debug(e);
         }
         finally
         {
            _semaphore.Release();
         }
      }

      /// <summary>
      /// The logger is named after the App type, so entries from this class appear under that name.
      /// </summary>
      private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

      #endregion
   }
}
