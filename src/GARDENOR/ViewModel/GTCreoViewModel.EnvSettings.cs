/*
 * Exposes Creo environment settings to data binding by forwarding each setting property to the
 * object held in GTEnv, and keeps credential and connection values as plain auto-properties on the
 * view model itself. Each forwarding setter compares the incoming value with what GTEnv currently
 * holds, writes it through only on a change, and raises a change notification under its own name,
 * so repeated identical assignments stay silent. GTEnv must be assigned before any forwarding
 * property is read or written, because every accessor dereferences it directly. A separate
 * ProjectEnv reference and a block of private project fields sit beside these, holding
 * project-level state apart from the environment object.
 */
using Api.Enums.SUT;
using CommunityToolkit.Mvvm.ComponentModel;
using Database.Model.Templates.System;
using Entities.Interfaces;
using Entities.Model.Templates.System;
using GARDENOR.Clocks.Api.HostBuilding;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.Enums.Sysadmin;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
	public sealed partial class GTCreoViewModel : GTAbstractProjectViewModel<GTCreoToolTipViewModel>, IGTCreoSystemEnvs, IGTHasStandardSystemEnvs, IGTHasDefaults<IGTCreoSystemEnvs>, IGTHasIdentifier, IGTSystemEnvs, IGTHasCredentials
	{
		#region .................................. ENV ..................................

			/// <summary>
			/// Starts null, so every forwarding property below throws NullReferenceException until
			/// GTEnv is assigned.
			/// </summary>
			private IGTCreoSystemEnvs gtEnv;
			public IGTCreoSystemEnvs GTEnv
		    {
			    get => gtEnv;
			    // Both operands are interface-typed, so != is a reference comparison: a different
			    // object with identical contents still raises, while reassigning the same instance
			    // does nothing. Only GTEnv's own notification is raised here; bindings on
			    // forwarded properties such as Handle are not re-announced by this setter.
			    set { if(value!=gtEnv) { gtEnv=value;  OnPropertyChanged(nameof(GTEnv)); } }
		    }

			// SORT PROPERTIES ALPHABETICALLY

			public string FileTransferClient
			{
				get => GTEnv.FileTransferClient; 
				// String != compares by value, so assigning "abc" when GTEnv already holds "abc"
				// neither writes nor notifies; null and an empty string count as different values.
				set { if ( value != GTEnv.FileTransferClient ) { GTEnv.FileTransferClient = value; OnPropertyChanged(nameof(FileTransferClient)); } }
			}

			public string Handle
            {
                get => GTEnv.Handle;
                set { if ( value != GTEnv.Handle ) { GTEnv.Handle = value; OnPropertyChanged(nameof(Handle)); } }
            }

            public string LicServer
            {
                get => GTEnv.LicServer;
                set { if ( value != GTEnv.LicServer ) { GTEnv.LicServer = value; OnPropertyChanged(nameof(LicServer)); } }
            }

            /// <summary>
            /// GTYesNo values compare as enum members, so the write and notification happen only on
            /// a real change such as Yes to No.
            /// </summary>
            public GTYesNo OnlineViewing
            {
				get => GTEnv.OnlineViewing;
                set { if ( value != GTEnv.OnlineViewing ) { GTEnv.OnlineViewing = value; OnPropertyChanged(nameof(OnlineViewing)); } }
            }

            public GTYesNo TrailFileExtract
            {
				get => GTEnv.TrailFileExtract;
                set { if ( value != GTEnv.TrailFileExtract ) { GTEnv.TrailFileExtract = value; OnPropertyChanged(nameof(TrailFileExtract)); } }
            }

            /// <summary>
            /// Free-form string passed straight to GTEnv; nothing here restricts it to a fixed set
            /// of modes.
            /// </summary>
            public string GTDisplayMode
            {
                get => GTEnv.GTDisplayMode;
                set { if ( value != GTEnv.GTDisplayMode ) { GTEnv.GTDisplayMode = value; OnPropertyChanged(nameof(GTDisplayMode)); } }
            }

            public string GTFileBackgroundThumbnailGeneration
            {
                get => GTEnv.GTFileBackgroundThumbnailGeneration;
                set { if ( value != GTEnv.GTFileBackgroundThumbnailGeneration ) { GTEnv.GTFileBackgroundThumbnailGeneration = value; OnPropertyChanged(nameof(GTFileBackgroundThumbnailGeneration)); } }
            }

            /// <summary>
            /// Enum-typed, unlike the string-typed MappkeysExtractTimeout that follows; the two
            /// settings are stored independently in GTEnv.
            /// </summary>
            public GTExtractMapkeysPro MapKeysExtractMode
            {
                get => GTEnv.MapKeysExtractMode;
                set { if ( value != GTEnv.MapKeysExtractMode ) { GTEnv.MapKeysExtractMode = value; OnPropertyChanged(nameof(MapKeysExtractMode)); } }
            }

            public string MappkeysExtractTimeout
            {
                get => GTEnv.MappkeysExtractTimeout;
                // The timeout stays a string and passes through unparsed, so "abc" is accepted
                // here as readily as "30"; any conversion happens wherever GTEnv's value is
                // consumed.
                set { if ( value != GTEnv.MappkeysExtractTimeout ) { GTEnv.MappkeysExtractTimeout = value; OnPropertyChanged(nameof(MappkeysExtractTimeout)); } }
            }

            public string NewStage
            {
                get => GTEnv.NewStage;
                set { if ( value != GTEnv.NewStage ) { GTEnv.NewStage = value; OnPropertyChanged(nameof(NewStage)); } }
            }

            public GTYesNo OnlyPartModified
            {
                get => GTEnv.OnlyPartModified;
                set { if ( value != GTEnv.OnlyPartModified ) { GTEnv.OnlyPartModified = value; OnPropertyChanged(nameof(OnlyPartModified)); } }
            }

            public string Register
            {
                get => GTEnv.Register;
                set { if ( value != GTEnv.Register ) { GTEnv.Register = value; OnPropertyChanged(nameof(Register)); } }
            }

            public GTYesNo ReuseObjects
            {
                get => GTEnv.ReuseObjects;
                set { if ( value != GTEnv.ReuseObjects ) { GTEnv.ReuseObjects = value; OnPropertyChanged(nameof(ReuseObjects)); } }
            }

            /// <summary>
            /// Same unparsed string pass-through as MappkeysExtractTimeout.
            /// </summary>
            public string ThumbnailTimeout
            {
                get => GTEnv.ThumbnailTimeout;
                set { if ( value != GTEnv.ThumbnailTimeout ) { GTEnv.ThumbnailTimeout = value; OnPropertyChanged(nameof(ThumbnailTimeout)); } }
            }

            public GTYesNo TrailingMapkeysKeytable
            {
                get => GTEnv.TrailingMapkeysKeytable;
                set { if ( value != GTEnv.TrailingMapkeysKeytable ) { GTEnv.TrailingMapkeysKeytable = value; OnPropertyChanged(nameof(TrailingMapkeysKeytable)); } }
            }

            public GTYesNo TrailingMapkeysPlotfile
            {
                get => GTEnv.TrailingMapkeysPlotfile;
                set { if ( value != GTEnv.TrailingMapkeysPlotfile ) { GTEnv.TrailingMapkeysPlotfile = value; OnPropertyChanged(nameof(TrailingMapkeysPlotfile)); } }
            }

            public GTYesNo TrailingSetup
            {
                get => GTEnv.TrailingSetup;
                set { if ( value != GTEnv.TrailingSetup ) { GTEnv.TrailingSetup = value; OnPropertyChanged(nameof(TrailingSetup)); } }
            }

            public GTYesNo TrailingSvg
            {
                get => GTEnv.TrailingSvg;
                set { if ( value != GTEnv.TrailingSvg ) { GTEnv.TrailingSvg = value; OnPropertyChanged(nameof(TrailingSvg)); } }
            }

            public GTYesNo TrailingTransferFiles
            {
                get => GTEnv.TrailingTransferFiles;
                set { if ( value != GTEnv.TrailingTransferFiles ) { GTEnv.TrailingTransferFiles = value; OnPropertyChanged(nameof(TrailingTransferFiles)); } }
            }

            public GTYesNo TrailingWildfireCache
            {
                get => GTEnv.TrailingWildfireCache;
                set { if ( value != GTEnv.TrailingWildfireCache ) { GTEnv.TrailingWildfireCache = value; OnPropertyChanged(nameof(TrailingWildfireCache)); } }
            }

            public GTYesNo UploadJpeg
            {
                get => GTEnv.UploadJpeg;
                set { if ( value != GTEnv.UploadJpeg ) { GTEnv.UploadJpeg = value; OnPropertyChanged(nameof(UploadJpeg)); } }
            }

            public GTYesNo PublishPdfFiles
            {
                get => GTEnv.PublishPdfFiles;
                set { if ( value != GTEnv.PublishPdfFiles ) { GTEnv.PublishPdfFiles = value; OnPropertyChanged(nameof(PublishPdfFiles)); } }
            }

            public GTYesNo KeepTempFiles
            {
                get => GTEnv.KeepTempFiles;
                set { if ( value != GTEnv.KeepTempFiles ) { GTEnv.KeepTempFiles = value; OnPropertyChanged(nameof(KeepTempFiles)); } }
            }

            /// <summary>
            /// Enum-typed, so the change check compares members rather than text.
            /// </summary>
            public GTConfigurationBomFormat ConfigurationBomFormat
            {
                get => GTEnv.ConfigurationBomFormat;
                set { if ( value != GTEnv.ConfigurationBomFormat ) { GTEnv.ConfigurationBomFormat = value; OnPropertyChanged(nameof(ConfigurationBomFormat)); } }
            }

            /// <summary>
            /// Storage mode and UtxGlobalStoragePath are separate properties; setting one neither
            /// updates nor checks the other.
            /// </summary>
            public UtxGlobalStorageEnum UtxGlobalStorage
            {
                get => GTEnv.UtxGlobalStorage;
                set { if ( value != GTEnv.UtxGlobalStorage ) { GTEnv.UtxGlobalStorage = value; OnPropertyChanged(nameof(UtxGlobalStorage)); } }
            }

            public string UtxGlobalStoragePath
            {
                get => GTEnv.UtxGlobalStoragePath;
                set { if ( value != GTEnv.UtxGlobalStoragePath ) { GTEnv.UtxGlobalStoragePath = value; OnPropertyChanged(nameof(UtxGlobalStoragePath)); } }
            }

            public GTYesNo CreateWtlFile
            {
                get => GTEnv.CreateWtlFile;
                set { if ( value != GTEnv.CreateWtlFile ) { GTEnv.CreateWtlFile = value; OnPropertyChanged(nameof(CreateWtlFile)); } }
            }
        
            /// <summary>
            /// Independent of CreateWtlFile; each flag has its own GTEnv member and its own
            /// notification.
            /// </summary>
            public GTYesNo CreateGtlFile
            {
                get => GTEnv.CreateGtlFile;
                set { if ( value != GTEnv.CreateGtlFile ) { GTEnv.CreateGtlFile = value; OnPropertyChanged(nameof(CreateGtlFile)); } }
            }

			// Credentiols from Cerds Manager
				public string? Username
				{
					// Auto-properties from here on keep their values on the view model, not in
					// GTEnv, so replacing GTEnv leaves them unchanged; their accessors contain no
					// explicit OnPropertyChanged call.
					get; set;
			    }

				public string? TransferUser
				{
					get; set;
				}

				public string? TransferPassword
				{
					get; set;
				}

				public string? IFilterPath
				{
					get; set;
				}

				public string? SMTPServer
				{
					get; set;
				}
				public string? UstationPath
				{
					get; set;
				}
				public string? IntralinksPath
				{
					get; set;
				}
				/// <summary>
				/// Nullable, so an unset port (null) stays distinct from 0.
				/// </summary>
				public int? SslPort
				{
					get; set;
				}

				/// <summary>
				/// Nullable bool: null, true and false are three distinct states for consumers to
				/// handle.
				/// </summary>
				public bool? SMTPDeleteAferTransfer
				{
					get; set;
				}
				/// <summary>
				/// Non-nullable, unlike the nearby flags, so it reads false until assigned rather
				/// than null.
				/// </summary>
				public bool TFserverUser{
					get; set;
				}

				// Credentiols from Cerds Manager
				public string? Password{ get; set; }

				public string? DomainName{ get; set; }

				public string? RedirectUrl
				{
					get; set;
				}

				public int? PortHTTPs
				{
					get; set;
				}
				/// <summary>
				/// Non-nullable enum, so it holds the enum's zero value until assigned.
				/// </summary>
				public UploadServerProtocol Protocol
				{
					get; set;
				}

				/// <summary>
				/// Nullable flag, stored separately from the ftpUser and ftpPassword values that
				/// follow.
				/// </summary>
				public bool? ftpIsActive
                {
                    get; set;
                }

				public string? ftpUser
				{
					get; set;
				}

				public string? ftpPassword
				{
					get; set;
				}
				public string? SFTPkeyPath
				{
					get; set;
				}
				/// <summary>
				/// Separate from SslPort and PortHTTPs; setting one of these ports leaves the other
				/// two unchanged.
				/// </summary>
				public int? Port { get; set; }

		#endregion

		#region .................... PROJECT PROPERTIES ..............

			// GT PROJECT ORDER AS IN DB

			private IGTCreoSystemEnvs? systemEnvs;
			/// <summary>
			/// A second environment object kept apart from GTEnv; assigning it does not change
			/// GTEnv or any forwarded property. Its setter uses the same reference comparison and
			/// raises only the ProjectEnv notification.
			/// </summary>
			public IGTCreoSystemEnvs? ProjectEnv
		    {
			    get => systemEnvs;
			    set { if(value!=systemEnvs) { systemEnvs=value;  OnPropertyChanged(nameof(ProjectEnv)); } }
		    }

			/// <summary>
			/// Nullable DTO reference; it stays null until assigned.
			/// </summary>
			private GTCreoLicServerDto? licServer;

		

			private string? installLogPath;

			/// <summary>
			/// Each GTYesNo field in this block holds the enum's zero value until assigned.
			/// </summary>
			private GTYesNo enableDebugMode;

			private GTYesNo enableHeartbeat;
			
			private GTYesNo enableTracing;

			private GTYesNo enableLegacyMode;
			
			private GTYesNo firstYesNo;

			/// <summary>
			/// A long, so sizes beyond int's range fit; it starts at 0.
			/// </summary>
			private long installSize;


			private GTYesNo enableRollback;

			private GTYesNo secondaryYesNo;

			private string? extraText;

			private GTYesNo secondYesNo;

			private GTYesNo enableUpdateCheck;

			private string? reportPath;

			private GTYesNo enableReporting;

		    private GTYesNo enableStartup;

			private GTYesNo enableValidation;

			private GTYesNo enableSilentInstall;

			/// <summary>
			/// Fully qualified, as is the field at 349, pinning the type to Api.Enums.SUT while
			/// Shared.Enums.SUT is also imported.
			/// </summary>
			private Api.Enums.SUT.GTDisplayProjects displayProjects;

            private GTYesNo enableMetrics;
			
			private GTYesNo enableShortcut;

			private GTYesNo enableSync;

			private GTYesNo enableProfiling;

			private GTYesNo enableDiagnostics;

			private GTYesNo enableFileAssociation;

			/// <summary>
			/// Same enum type as MapKeysExtractMode, but a separate field on the view model:
			/// MapKeysExtractMode reads and writes GTEnv, so neither value follows the other.
			/// </summary>
			private Api.Enums.SUT.GTExtractMapkeysPro extractMapkeysMode;

			private GTYesNo enableRepair;

			private GTYesNo enableAutoStart;

			/// <summary>
			/// Like every field in this block, it has no notifying accessor in this file, so a
			/// change here raises no notification from these lines.
			/// </summary>
			private GTYesNo enableTray;

		#endregion
	}
}
