using GARDENOR.Database.Model.System;
using Database.Model.Templates.System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Shared.Enums.SUT;

namespace Shared.DB.Model
{
    [Table("TblSYSTEMACAD")]
    public sealed class GTTblAcadSystemEnv : IGTAcadSystemEnvs
    {
        #region Public Methods

        /// <summary>
        /// Equality goes by Id alone, so two records with the same Id match even if other settings
        /// differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not IGTAcadSystemEnvs other)
            {
                return false;
            }

            return this.AsInterface().Id == other.Id;
        }

        /// <summary>
        /// The hash also uses only Id, keeping it consistent with Equals; changing Id while the
        /// object is in a hash set or dictionary loses it.
        /// </summary>
        public override int GetHashCode() => this.AsInterface().Id.GetHashCode();

        #endregion Public Methods

        #region Data Fields and Properties

        public string Data { get; set; }

        public int? DefaultLicBorrowDuration { get; set; }

        public GTYesNo EnableStopBatches { get; set; }

        public GTYesNo FilterLang { get; set; }

        [Key]
        public long Id { get; set; }

        public string InstallDir { get; set; }

        public int? MaxLicBorrowDuration { get; set; }

        /// <summary>
        /// NotMapped keeps StandardSystemEnvs out of the table; it is never loaded or saved by the
        /// database context.
        /// </summary>
        [NotMapped]
        public IGTStandardSystemEnvs StandardSystemEnvs { get; set; }

        public string StartupFolder { get; set; }

        public GTYesNo SyncBeforeProjectStart { get; set; }

        public long SystemEnvId { get; set; }

        public string UserConfigDir { get; set; }

        #endregion Data Fields and Properties
    }
}
