/*
 * Carries Creo project settings on top of the generic project DTO. Yes/no flags are stored as
 * GTYesNo, and bool wrappers translate them. IntProjectId and TxtProjectName are aliases over the
 * base ProjectId and ProjectName. Language, release and app type are stored as decimal strings,
 * and typed get/set methods convert them to and from enums. Clone makes a field-by-field copy.
 */
using Api.Enums.SUT;
using CreoApp.Install.Enum;
using Shared.Enums.SUT;

namespace GARDENOR.Shared.DB.DTO
{
    /// <summary>
    /// DataTransferObject for Proe/Creo project data
    /// </summary>
    public class GTCreoProjectDto : GTGenericProjectDto
    {
        public string AdditionalFiles { get; set; }

        /// <summary>
        /// Setting true stores Yes and setting false stores No. The getter is true only for Yes, so
        /// any other stored value reads as false.
        /// </summary>
        public bool BlnHidden
        {
            get { return IsHidden == GTYesNo.Yes; }
            set { IsHidden = value ? GTYesNo.Yes : GTYesNo.No; }
        }

        public bool BlnLocked
        {
            get { return IsLocked == GTYesNo.Yes; }
            set { IsLocked = value ? GTYesNo.Yes : GTYesNo.No; }
        }

        public bool BlnUseGroups
        {
            get { return UseGroups == GTYesNo.Yes; }
            set { UseGroups = value ? GTYesNo.Yes : GTYesNo.No; }
        }

        public string CreoAgentHome { get; set; }

        public int? DefaultLicBorrowDuration { get; set; }

        public string ExternStartCmd { get; set; }

        public string ExternStartCmdArgs { get; set; }

        public GTYesNo FilterCreoLang { get; set; }

        public string HighestShipCode { get; set; }

        /// <summary>
        /// Installieren ja/nein
        /// </summary>
        public GTYesNo InstallCreo { get; set; }

        public GTCreoInstallMethod InstallMethod { get; set; }

        public GTCreoInstallType InstallType { get; set; }

        /// <summary>
        /// This has no storage of its own: reads and writes go straight to the base ProjectId.
        /// </summary>
        public long IntProjectId
        {
            get { return ProjectId; }
            set { ProjectId = value; }
        }

        public string LowestShipCode { get; set; }

        public int? MaxLicBorrowDuration { get; set; }

        /// <summary>
        /// Installationspfad
        /// </summary>
        public string PathToInstall { get; set; }

        public long? PtcDefaultLicServer { get; set; }

        public string PtcWfCache { get; set; }

        public string PtcWfRoot { get; set; }

        public int SortPos { get; set; }

        public GTYesNo SutAutoReg { get; set; }

        public GTYesNo SutAutoRen { get; set; }

        public GTYesNo SutSyncProekeys { get; set; }

        public string SutWcContext { get; set; }

        public GTSutWcContextType SutWcContextType { get; set; }

        public GTYesNo SutWcSetOnline { get; set; }

        public string SutWcSrvName { get; set; }

        public string SutWcSrvUrl { get; set; }

        public string SutWcWs { get; set; }

        public GTYesNo SyncBeforeProjectStart { get; set; }

        public virtual GTYesNo TbxAdmin { get; set; }

        public GTTbxSearchMode TbxSearchMode { get; set; }

        public string TxtApplProiName { get; set; }

        public virtual string TxtApplprojectdir { get; set; }

        public string TxtComment { get; set; }

        public string TxtCreoappid { get; set; }

        public string TxtLangId { get; set; }

        public string TxtProeDir { get; set; }

        public string TxtProeKey { get; set; }

        public string TxtProePathId { get; set; }

        public string TxtProeUserDir { get; set; }

        public string TxtProjectImage { get; set; }

        /// <summary>
        /// Like IntProjectId, this is a pass-through to the base ProjectName.
        /// </summary>
        public string TxtProjectName
        {
            get { return ProjectName; }
            set { ProjectName = value; }
        }

        public virtual string TxtSutData { get; set; }

        public int? UseExternStart { get; set; }

        public override object Clone()
        {
            // This is a shallow copy: each field is copied, but objects referenced by fields are
            // shared with the original.
            return MemberwiseClone();
        }

        public GTCreoLangId GetCreoLang()
        {
            // A null TxtLangId yields None, and "7" yields (GTCreoLangId)7. A non-numeric string
            // makes int.Parse throw.
            return TxtLangId != null ? (GTCreoLangId) int.Parse(TxtLangId) : GTCreoLangId.None;
        }

        public GTProePathId GetCreoRelease()
        {
            // Unlike GetCreoLang there is no null check, so a null TxtProePathId makes int.Parse
            // throw. Any integer casts, even one with no matching enum member.
            return (GTProePathId) int.Parse(TxtProePathId);
        }

        public GTCreoAppId GetCreoType()
        {
            // As with GetCreoRelease, a null or non-numeric TxtCreoappid throws.
            return (GTCreoAppId) int.Parse(TxtCreoappid);
        }

        public void SetCreoLang(GTCreoLangId langId)
        {
            // The enum's integer value is stored as a decimal string, so SetCreoLang followed by
            // GetCreoLang returns the same value.
            TxtLangId = ((int) langId).ToString();
        }

        public void SetCreoRelease(GTProePathId creoType)
        {
            TxtProePathId = ((int) creoType).ToString();
        }

        public void SetCreoType(GTCreoAppId id)
        {
            TxtCreoappid = ((int) id).ToString();
        }
    }
}
