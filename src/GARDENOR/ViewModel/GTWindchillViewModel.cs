/*
 * Edits the Windchill and PDM settings of either a system environment record or a project DTO,
 * held in Tbl, through flat bindable properties. The constructor stores the record, copies its
 * values in with FetchData and only then sets IsInit, so the assignments made while loading are
 * not written back. ChangeSetting later copies the properties back to the record: for a system
 * record only when Validate passes, and for a project DTO always. The indexer reports per-field
 * messages only while TbxSearchMode is Yes. FetchData also loads GlobalValues, which is either a
 * set of defaults or system record 1.
 */
using Api.Enums.SUT;
using Database.Model.System;
using GARDENOR;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;

namespace GARDENOR.ViewModel
{
    public class GTWindchillViewModel<T> : GTGenericViewModel<T, GTWindchillToolTipViewModel> where T : class
    {
        #region Properties

        public Database.Model.Templates.System.IGTCreoSystemEnvs GlobalValues { get; set; }
        /// <summary>
        /// Starts as No and is overwritten by FetchData for either record type, so it keeps No only
        /// when Tbl is neither kind of record.
        /// </summary>
        public GTYesNo AutoReg { get; set; } = GTYesNo.No;

        public GTWindchillViewModel(T tbl, string name = null)
        {
            Tbl = tbl;
            Name = name;
            // This runs before IsInit is set, so ChangeSetting returns early for every property
            // FetchData assigns.
            FetchData();
            IsInit = true;
        }


        #region Error & Indexer

        /// <summary>
        /// An empty string is returned here because field-level messages come from the indexer
        /// below.
        /// </summary>
        public override string Error
        {
            get { return string.Empty; }
        }


        /// <summary>
        /// These dependencies re-raise the indexer when any listed property changes, so messages
        /// appear or clear when the search mode is toggled.
        /// </summary>
        [DependsOn(nameof(TbxSearchMode))]
        [DependsOn(nameof(SutWcSrvName))]
        [DependsOn(nameof(SutWcSrvUrl))]
        [DependsOn(nameof(SutWcWs))]
        [DependsOn(nameof(PtcWfRoot))]
        [DependsOn(nameof(PtcWfCache))]
        public override string this[string columnName]
        {
            get
            {
                // With search mode off, no field is flagged, whatever it contains.
                if (TbxSearchMode != GTTbxSearchMode.Yes) return null;

                switch (columnName)
                {
                    case nameof(SutWcSrvName):
                        if (SutWcSrvName.IsEmpty()) return GTLangUtil.GetTranslation("Validation_Required");
                        break;
                    case nameof(SutWcSrvUrl):
                        // An empty URL gets no message here; only a non-empty value that fails the
                        // HTTP URL check does.
                        if (!SutWcSrvUrl.IsEmpty() && !SutWcSrvUrl.IsValidHttpUrl(true)) return GTLangUtil.GetTranslation("Validation_No_Valid_Url");
                        break;
                    case nameof(SutWcWs):
                        if (SutWcWs.IsEmpty()) return GTLangUtil.GetTranslation("Validation_Required");
                        break;
                    case nameof(PtcWfRoot):
                        if (!PtcWfRoot.IsEmpty() && !PtcWfRoot.IsValidPath()) return GTLangUtil.GetTranslation("Validation_No_Valid_Path");
                        break;
                    case nameof(PtcWfCache):
                        if (!PtcWfCache.IsEmpty() && !PtcWfCache.IsValidPath()) return GTLangUtil.GetTranslation("Validation_No_Valid_Path");
                        break;


                }


                return null;
            }
        }
    #endregion






        public int? MaxHttpUpload { get; set; }
        public string Name { get; set; }
        public GTYesNo OptimizeActiveX { get; set; }
        public int? ProWtThreads { get; set; }
        public string PtcWfCache { get; set; }
        public string PtcWfRoot { get; set; }
        public GTYesNo SutAutoRen { get; set; }
        public string SutWcContext { get; set; }
        public GTSutWcContextType SutWcContextType { get; set; }
        public GTYesNo SutWcSetOnline { get; set; }
        public string SutWcSrvName { get; set; }
        public string SutWcSrvUrl { get; set; }
        public string SutWcWs { get; set; }

        /// <summary>
        /// This is only assigned from a system record, so it stays 0 when project settings are
        /// edited.
        /// </summary>
        public long Id { get; private set; }

        public GTTbxSearchMode TbxSearchMode { get; set; }


        #endregion


        #region Methods

        /// <summary>
        /// Pushes all edited values into Tbl after init, whichever property changed.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
            if (!IsInit) return;
            // Validate assigns IsValid on each run, so a change to IsValid itself is ignored here.
            if (propertyName == nameof(IsValid)) return;

            // The class check selects the system path, and the interface cast below gives access
            // to the fields.
            if (Tbl is GTTblCreoSystemEnv)
            {

                // An invalid edit is not written, so the record keeps its last valid values.
                if (Validate())
                {
                    if (Tbl is Database.Model.Templates.System.IGTCreoSystemEnvs tbl)
                    {
                        tbl.UsePdm = TbxSearchMode;
                        tbl.WcSrvName = SutWcSrvName;
                        tbl.WcSrvUrl = SutWcSrvUrl;
                        tbl.WcWs = SutWcWs;
                        tbl.WcContext = SutWcContext;
                        tbl.WcContextType = SutWcContextType;
                        tbl.AutoReg = AutoReg;
                        tbl.AutoRen = SutAutoRen;
                        tbl.WcSetOnline = SutWcSetOnline;
                        tbl.PtcWfRoot = PtcWfRoot;
                        tbl.PtcWfCache = PtcWfCache;
                        tbl.MaxHttpUpload = MaxHttpUpload;
                        tbl.OptimizeActivex = OptimizeActiveX;
                        tbl.ProWtThreads = ProWtThreads;
                    }
                }
            }
            else if (Tbl is GTCreoProjectDto TblDto)
            {
                TblDto.TbxSearchMode = TbxSearchMode;
                TblDto.SutWcSrvName = SutWcSrvName;
                TblDto.SutWcSrvUrl = SutWcSrvUrl;
                TblDto.SutWcWs = SutWcWs;
                TblDto.SutWcContext = SutWcContext;
                TblDto.SutWcContextType = SutWcContextType;
                TblDto.SutAutoReg = AutoReg;
                TblDto.SutAutoRen = SutAutoRen;
                TblDto.SutWcSetOnline = SutWcSetOnline;
                TblDto.PtcWfRoot = PtcWfRoot;
                TblDto.PtcWfCache = PtcWfCache;
            }
        }




        public override void FetchData()
        {
            if (Tbl is GTTblCreoSystemEnv)
            {
                // System Settings

                if (Tbl is Database.Model.Templates.System.IGTCreoSystemEnvs tbl)
                {
                    // Id decides below whether GlobalValues comes from defaults or from the
                    // database.
                    Id = tbl.SystemEnvId;
                    // Map for Setting-Window
                    TbxSearchMode = tbl.UsePdm;
                    SutWcSrvName = tbl.WcSrvName;
                    SutWcSrvUrl = tbl.WcSrvUrl;
                    SutWcWs = tbl.WcWs;
                    SutWcContext = tbl.WcContext;
                    SutWcContextType = tbl.WcContextType;
                    AutoReg = tbl.AutoReg;
                    SutAutoRen = tbl.AutoRen;
                    SutWcSetOnline = tbl.WcSetOnline;
                    PtcWfRoot = tbl.PtcWfRoot;
                    PtcWfCache = tbl.PtcWfCache;
                    MaxHttpUpload = tbl.MaxHttpUpload;
                    OptimizeActiveX = tbl.OptimizeActivex;
                    ProWtThreads = tbl.ProWtThreads;

                    // Tooltips are set up in global mode for system records and in non-global mode
                    // in the project branch.
                    ToolTips.IsGlobal(true);
                    InitToolTips(true);
                }

            }
            else if (Tbl is GTCreoProjectDto)
            {
                // Project Settings
                if (Tbl is GTCreoProjectDto TblDto)
                {
                    // The passed DTO is replaced by a fresh copy loaded by IntProjectId, so the
                    // form shows stored values.
                    TblDto = new CreoApp.Database.GTCreoDatabase().GetProjectById(TblDto.IntProjectId);

                    // The fresh copy is kept in Tbl, so ChangeSetting later writes to it rather
                    // than to the instance passed in.
                    Tbl = TblDto as T;

                    // Map for Setting-Window
                    TbxSearchMode = TblDto.TbxSearchMode;
                    SutWcSrvName = TblDto.SutWcSrvName;
                    SutWcSrvUrl = TblDto.SutWcSrvUrl;
                    SutWcWs = TblDto.SutWcWs;
                    SutWcContext = TblDto.SutWcContext;
                    SutWcContextType = TblDto.SutWcContextType;
                    AutoReg = TblDto.SutAutoReg;
                    SutAutoRen = TblDto.SutAutoRen;
                    SutWcSetOnline = TblDto.SutWcSetOnline;
                    PtcWfRoot = TblDto.PtcWfRoot;
                    PtcWfCache = TblDto.PtcWfCache;

                    ToolTips.IsGlobal(false);
                    InitToolTips(false);
                }
            }

            // When the edited record is system record 1 itself, its comparison values are built
            // from defaults instead of being loaded from the database. A project (Id 0) or system
            // record 5 loads record 1.
            if (Id == 1)
            {
                // DEFAULT VALUES of DB-Create
                GlobalValues = new GTTblCreoSystemEnv().AsInterface();
                GlobalValues.SetToDefault();
            }
            else
            {
                GlobalValues = SutDbContext.Db.GetSystemEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>(1);
            }

        }


        /// <summary>
        /// Sets IsValid to true and then clears it on each failed check; every check runs, with no
        /// early exit.
        /// </summary>
        private bool Validate()
        {
            // Check if windchill path is required
            IsValid = true;

            // With search mode off, nothing is required. With mode Yes, an empty server name or
            // workspace makes the result false even when the URL is valid.
            if (TbxSearchMode != GTTbxSearchMode.Yes) return IsValid;

            if (SutWcSrvName.IsEmpty()) IsValid = false;
            if (!SutWcSrvUrl.IsValidHttpUrl(true)) IsValid = false;
            if (SutWcWs.IsEmpty()) IsValid = false;

            // Both folder fields are optional, but a non-empty value must pass the path check.
            if (!PtcWfRoot.IsEmpty() && !PtcWfRoot.IsValidPath()) IsValid = false;
            if (!PtcWfCache.IsEmpty() && !PtcWfCache.IsValidPath()) IsValid = false;

            return IsValid;
        }

        #endregion

    }
}
