using GARDENOR.Clean.Database.Model.Templates.System.Dto;

using Shared.DB.Enums;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Database.Model.Templates.System.Dto;

namespace Shared.DB.Model
{



    [Table("TblInvContentCenterLib")]
    public class GTTblInvContentCenterLib : IGTInvLibEntity
    {
        public string AttachName { get; set; }
        [Key] public long Id { get; set; }

        public string LibFile { get; set; }

        public long? OriginalId { get; set; }

        public bool ReadOnly { get; set; }

        public string ServerName { get; set; }

        public long UsageId { get; set; }

        public GTUsageType UsageType { get; set; }

        /// <summary>
        /// Equality and hashing use only Id, so rows with the default Id of 0 all match each other.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not GTTblInvContentCenterLib other)
            {
                return false;
            }
            else
            {
                return Id == other.Id;
            }
        }
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        /// <summary>
        /// Any other IGTInvLibEntity DTO type is silently ignored and the entity stays unchanged.
        /// Id, OriginalId, UsageId and UsageType are never copied, so identity and ownership
        /// survive the update.
        /// </summary>
        public void SetProps(IGTInvLibDto dto)
        {
            if (dto is not GTTblInvContentCenterLibDto d)
            {
                return;
            }

            LibFile = d.LibFile;
            AttachName = d.AttachName;
            ServerName = d.ServerName;
            ReadOnly = d.ReadOnly;
        }
    }
}
