/*
 * Holds the current user's sixteen permission flags and keeps them in step with database loads and
 * app status changes. Flags are rebuilt by clearing them, gathering right rows for everybody, the
 * user name, the machine name and the user's auth group, and OR-ing each row's value into the
 * matching flag, so any source that grants a right wins. Messenger registrations made in the
 * constructor re-read rights after a complete database refresh and re-evaluate flags on every
 * status change. While Hotline status is set the database is skipped and all flags are forced
 * true; leaving Hotline with Local unset triggers a fresh read.
 */
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.ValidationContext;
using NLog;
using Shared.Messages.Impl;
using Shared.AppStatus;
using Shared.DB;
using Shared.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR {
    public class GTUserRights {
        /// <summary>
        /// Passed to the auth provider so group-based rights can be looked up for this user; it is
        /// set before the constructor's first read.
        /// </summary>
        private readonly GTUserContext _userContext;

        /// <summary>
        /// Resolved from the provider on each access rather than stored, so status checks see
        /// whichever app context the provider currently holds.
        /// </summary>
        private GARDENOR.Context.GTAppContext AppContext { get { return Context.GTContextProvider.AppContext; } }

        public bool CanBorrowLicenses { get; private set; }
        public bool CanCreateProjectReport { get; private set; }
        public bool CanDisableConfigs { get; private set; }
        public bool CanDisableUserConfigs { get; private set; }
        public bool CanEnterProjectConfigurator { get; private set; }
        public bool CanOpenConfigs { get; private set; }
        public bool CanPauseSync { get; private set; }
        public bool CanSavePrivateConfig { get; private set; }
        public bool CanSeeAnalyze { get; private set; }
        public bool CanSeeAutoProject { get; private set; }
        public bool CanSeeConfigs { get; private set; }
        public bool CanSeeLicenses { get; private set; }
        public bool CanSeeProjectInformation { get; private set; }
        public bool CanSeeUserCustomUi { get; private set; }
        public bool CanWorkOnServer { get; private set; }
        public bool IsGtfcAdmin { get; private set; }

        private GTStarterContext StarterContext { get { return _starterContextLazy.Value; } }
        protected GTSutDatabaseContext SutDbContext { get { return _sutDbContextLazy.Value; } }
        protected GTUserDatabaseContext UserDbContext { get { return _userDbContextLazy.Value; } }

        private readonly NLog.Logger _logger;
        /// <summary>
        /// These lazies come from the shared provider, so the starter and database contexts are
        /// built on first use, normally the constructor's ReadRights call; under Hotline that call
        /// does not touch the database.
        /// </summary>
        private readonly Lazy<GTStarterContext> _starterContextLazy;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy;

        /// <summary>
        /// Field order matters: the lazies and the user context must be set before the closing
        /// ReadRights call, which reads through them.
        /// </summary>
        public GTUserRights(GTUserContext userContext) {
            _logger = LogManager.GetLogger(typeof(App).ToString());

            _starterContextLazy = Context.GTContextProvider.LazyLoadContext.StarterContext;
            _sutDbContextLazy = Context.GTContextProvider.LazyLoadContext.SutDbContext;
            _userDbContextLazy = Context.GTContextProvider.LazyLoadContext.UserDatabaseContext;

            _userContext = userContext;

            // The method group binds to the private two-argument ReadRights, which fits the
            // messenger's recipient-and-message handler shape.
            GTMessenger.Register<GTDatabaseLoaded>(this, ReadRights);

            GTMessenger.Register<GTAppStatusChangedMessage>(this, AfterAppStatusChanged);

            // With no arguments this binds to the private overload with both parameters defaulted;
            // obj is null there, so a logged read always happens.
            ReadRights();
        }

        /// <summary>
        /// Resets and rebuilds every flag; loud only controls whether the granted rights are
        /// written to the log afterwards.
        /// </summary>
        public void ReadRights(bool loud) {
            // Hotline overrides the database entirely: nothing is cleared or queried, and the
            // status handler grants everything.
            if(AppContext.AppStatus.Contains(GTAppStates.Hotline)) {
                // Null arguments skip the status log line, and because Hotline is present the
                // grant-all branch is taken.
                AfterAppStatusChanged(null, null);
                return;
            }

            // Clearing first matters because the loop below only ORs grants in; without it a right
            // removed from the database would survive a re-read.
            ClearUserRights();

            var rights = SutDbContext.Db.GetEverybodyRights().ToList(); //Rights for Everybody
            rights.AddRange(SutDbContext.Db.GetUserRights(global::Shared.Util.GTAppUtil.GetUserName())); //Rights for this User
            rights.AddRange(SutDbContext.Db.GetUserRightsForComputer(Environment.MachineName)); //Rights for this computer (networkname)
            // Group rights are appended after the three database sources; the order of sources
            // does not change the result because every flag is OR-ed.
            rights.AddRange(StarterContext.AuthProviderHandler.GetUserRightsForAuthGroup(_userContext));

            // Only this flag can start at something other than false: with three such rows all
            // holding false it ends false, while one true row from any source makes it true.
            CanEnterProjectConfigurator = SutDbContext.Db.CountProjectConfigRights() == 0; //If there are no rights in the database to enter projectconfig, we just give it to everyone.

            // Each case ORs, so a false row never revokes a grant: an everybody row with
            // CanPauseSync false plus a user row with true gives true, in either order.
            foreach(var right in rights) {
                switch(right.RightId) {
                    case (long)GTRightId.CanEnterProjectConfigurator:
                        CanEnterProjectConfigurator |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanPauseSync:
                        CanPauseSync |= right.TxtValue;
                        break;
                    case (long)GTRightId.IsGtfcAdmin:
                        IsGtfcAdmin |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanWorkOnServer:
                        CanWorkOnServer |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanBorrowLicenses:
                        CanBorrowLicenses |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanSeeConfigs:
                        CanSeeConfigs |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanDisableConfigs:
                        CanDisableConfigs |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanDisableUserConfigs:
                        CanDisableUserConfigs |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanSeeLicenses:
                        CanSeeLicenses |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanSeeAutoProject:
                        CanSeeAutoProject |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanSeeAnalyze:
                        CanSeeAnalyze |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanSeeUserCustomUi:
                        CanSeeUserCustomUi |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanCreateProjectReport:
                        CanCreateProjectReport |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanSeeProjectInformation:
                        CanSeeProjectInformation |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanOpenConfigs:
                        CanOpenConfigs |= right.TxtValue;
                        break;
                    case (long)GTRightId.CanSavePrivateConfig:
                        CanSavePrivateConfig |= right.TxtValue;
                        break;
                    // Right ids with no matching flag are ignored, so such rows have no effect.
                    default:
                        break;
                }
            }

            // Logging runs after every row is applied, so it shows the final merged flags.
            if(loud) LogUserRights();
        }

        /// <summary>
        /// Local adds just the configurator right. Hotline adds every right, including those a
        /// database read would deny. When Hotline is left the rights are read again from the database.
        /// </summary>
        private void AfterAppStatusChanged(object recipient, GTAppStatusChangedMessage msg) {
            // A null msg means a direct call from ReadRights; only real messages log the new
            // status.
            if(msg != null) _logger.Info(msg.AppStatus);

            // Local alone sets just the configurator flag on top of whatever the last database
            // read produced; the other flags keep their values.
            if(AppContext.AppStatus.Contains(GTAppStates.Local) || AppContext.AppStatus.Contains(GTAppStates.Hotline)) {
                CanEnterProjectConfigurator = true;

                if(AppContext.AppStatus.Contains(GTAppStates.Hotline)) {
                    CanSeeProjectInformation = true;
                    CanPauseSync = true;

                    IsGtfcAdmin = true;
                    CanWorkOnServer = true;
                    CanBorrowLicenses = true;
                    CanSeeConfigs = true;
                    CanDisableConfigs = true;
                    CanDisableUserConfigs = true;

                    CanSeeLicenses = true;
                    CanSeeAutoProject = true;
                    CanSeeAnalyze = true;
                    CanSeeUserCustomUi = true;
                    CanCreateProjectReport = true;

                    CanOpenConfigs = true;
                    CanSavePrivateConfig = true;
                }
            } else if(msg?.PropertyChangedEventArgs.PropertyName == ((int)GTAppStates.Hotline).ToString()) {
                // Reached when neither Local nor Hotline is set and the changed status entry is
                // Hotline's, whose property name is the enum's integer value as a string; the
                // forced grants are replaced by a fresh database read. Other status changes leave
                // the flags untouched.
                ReadRights(true);
            }
        }

        /// <summary>
        /// Sets all sixteen flags to false; ReadRights relies on this as the baseline before OR-ing
        /// rows in.
        /// </summary>
        private void ClearUserRights() {
            CanEnterProjectConfigurator = false;
            CanPauseSync = false;
            IsGtfcAdmin = false;
            CanWorkOnServer = false;
            CanBorrowLicenses = false;
            CanSeeConfigs = false;
            CanDisableConfigs = false;
            CanDisableUserConfigs = false;
            CanSeeLicenses = false;
            CanSeeAutoProject = false;
            CanSeeAnalyze = false;
            CanSeeUserCustomUi = false;
            CanCreateProjectReport = false;
            CanSeeProjectInformation = false;
            
            CanOpenConfigs = false;
            CanSavePrivateConfig = false;
        }

        /// <summary>
        /// Writes a line only for a granted right, indented by five spaces and a dash, as in "
        /// -Can pause synchronization"; a false flag produces no line.
        /// </summary>
        private void LogRight(bool right, string txt) {
            if(right) _logger.Info("{0}{1}{2}", new String(' ', 5), '-', txt);
        }

        /// <summary>
        /// A header line, then one line for each granted flag among those listed below, in this
        /// fixed order.
        /// </summary>
        private void LogUserRights() {
            _logger.Info("{0}", "User has rights: ");
            LogRight(CanEnterProjectConfigurator, "Can enter project configurator");
            LogRight(CanPauseSync, "Can pause synchronization");
            LogRight(IsGtfcAdmin, "Is GTFC Admin");
            LogRight(CanWorkOnServer, "Can work on server");
            LogRight(CanBorrowLicenses, "Can borrow licenses");
            LogRight(CanDisableConfigs, "Can disable configs");
            LogRight(CanSeeLicenses, "Can see licenses");
            LogRight(CanSeeAutoProject, "Can see auto projects");
            LogRight(CanSeeAnalyze, "Can analyze projects");
            LogRight(CanSeeUserCustomUi, "Can see user customization ui tab");
            LogRight(CanCreateProjectReport, "Can create project report");

            LogRight(CanSeeProjectInformation, "Can see project information");

            LogRight(CanOpenConfigs, "Can open config from Starter App");
            LogRight(CanSavePrivateConfig, "Can save private config.pro to server");
        }

        /// <summary>
        /// Handles database-loaded messages and also serves the constructor's initial call, where
        /// both parameters stay null.
        /// </summary>
        private void ReadRights(object recipient = null, GTDatabaseLoaded obj = null) {
            // Partial refreshes are ignored; only a message marked as a complete refresh, or a
            // call with no message, re-reads the rights.
            if(obj != null && !obj.CompleteRefresh) return;
            ReadRights(true);
        }
    }
}
