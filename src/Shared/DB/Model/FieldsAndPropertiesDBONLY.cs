/*
 * Maps rows of the TblPROJECT and TblPROJECTENVADD tables onto two entity classes, using data
 * annotations for table names, keys and string lengths. GTTblProject is split across two partial
 * declarations, and the second one gives three properties starting values. Both classes decide
 * equality and hash codes from their key column alone, so instances with the same id count as the
 * same row whatever their other columns hold.
 */
using CreoApp.Install.Enum;

using Shared.DB.Enums;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Shared.Enums.SUT;


namespace Shared.DB.Model
{

    [Table("TblPROJECT")]
    public sealed partial class GTTblProject
    {
        public string AdditionalFiles { get; set; }
        public short? BlnHidden { get; set; }
        public short? BlnLocked { get; set; }
        public short? BlnUseGroups { get; set; }
        public string CreoAgentHome { get; set; }
        public int? DefaultLicBorrowDuration { get; set; }
        public string ExternStartCmd { get; set; }
        public string ExternStartCmdArgs { get; set; }
        public short? FilterCreoLang { get; set; }
        public string HighestShipCode { get; set; }
        public GTCreoInstallMethod InstallMethod { get; set; }
        public GTCreoInstallType InstallType { get; set; }
        /// <summary>
        /// This is the only member read by Equals and GetHashCode, so changing it changes the
        /// object's identity.
        /// </summary>
        [Key] public long IntProjectId { get; set; }
        public string LowestShipCode { get; set; }

        public int? MaxLicBorrowDuration { get; set; }
        public string PathToInstall { get; set; }

        public long? PtcDefaultLicServer { get; set; }

        public string PtcWfCache { get; set; }

        public string PtcWfRoot { get; set; }

        /// <summary>
        /// StringLength(1) allows at most one character, and the same limit applies to the other
        /// single-character flag columns below.
        /// </summary>
        [StringLength(1)]
        public string SutAutoReg { get; set; }

        [StringLength(1)]
        public string SutAutoRen { get; set; }

        public short? SutSyncProekeys { get; set; }

        public string SutWcContext { get; set; }

        public string SutWcContextType { get; set; }

        [StringLength(1)]
        public string SutWcSetOnline { get; set; }

        public string SutWcSrvName { get; set; }

        public string SutWcSrvUrl { get; set; }

        public string SutWcWs { get; set; }

        [StringLength(1)]
        public string TbxAdmin { get; set; }

        [StringLength(1)]
        public string TbxSearchMode { get; set; }

        public string TxtApplProiName { get; set; }

        public string TxtApplprojectdir { get; set; }

        public string TxtComment { get; set; }
        [StringLength(2)]
        public string TxtCreoappid { get; set; }

        [StringLength(2)]
        public string TxtLangId { get; set; }

        public string TxtProeDir { get; set; }

        public string TxtProeKey { get; set; }

        [StringLength(2)]
        public string TxtProePathId { get; set; }

        public string TxtProeUserDir { get; set; }

        public string TxtProjectImage { get; set; }

        public string TxtProjectName { get; set; }

        public string TxtSutData { get; set; }

        public int? UseExternStart { get; set; }

        /// <summary>
        /// Only the key is compared. For example, two new instances whose IntProjectId is still the
        /// default 0 compare equal even if every other column differs.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The `is not` pattern fails for null and for any other type, so both cases return
            // false without throwing.
            if (obj is not GTTblProject other)
            {
                return false;
            }
            else
            {
                return IntProjectId == other.IntProjectId;
            }
        }
        /// <summary>
        /// The hash comes from the key alone, which keeps it consistent with Equals. Changing
        /// IntProjectId while the object sits in a hashed collection leaves it under its old
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return IntProjectId.GetHashCode();
        }
    }

    public sealed partial class GTTblProject
    {
        /// <summary>
        /// These initializers run only when the object is built with `new`. A loader that sets the
        /// properties afterwards overwrites the values 100 and 2.
        /// </summary>
        public GTYesNo InstallCreo { get; set; } = GTYesNo.Inherit;
        public int SortPos { get; set; } = 100;
        public int SyncBeforeProjectStart { get; set; } = 2;
    }

    [Table("TblPROJECTENVADD")]
    public sealed class GTTblProjectEnvAdd
    {
        [Key] public long IntProjectEnvAddId { get; set; }

        /// <summary>
        /// This is nullable, so a row can exist without any project id.
        /// </summary>
        public long? IntProjectId { get; set; }

        public string TxtParam { get; set; }

        /// <summary>
        /// The limit of 3072 characters applies to the value only; TxtParam has no length
        /// attribute.
        /// </summary>
        [StringLength(3072)] public string TxtParamValue { get; set; }
        /// <summary>
        /// As with GTTblProject, identity rests solely on IntProjectId.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not GTTblProjectEnvAdd other)
            {
                return false;
            }
            else
            {
                return IntProjectEnvAddId == other.IntProjectEnvAddId;
            }
        }
        public override int GetHashCode()
        {
            return IntProjectEnvAddId.GetHashCode();
        }
    }

}
