/*
 * Maps a TblSYNCSERVERENVRELATION row that relates a GTSyncServer to a GTTblSystemEnv, with an
 * active flag and an optional position. Equals compares IntId only and does not inspect the
 * referenced objects.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PostSharp.Serialization;

namespace Shared.DB.Model
{
    [Table("TblSYNCSERVERENVRELATION")]
    public sealed class GTSyncServerEnvRelationEntity
    {
        public GTYesNo Active { get; set; }

        public GTTblSystemEnv Env { get; set; }

        [Key]
        public long IntId { get; set; }

        /// <summary>
        /// Nullable, so a relation may have no position.
        /// </summary>
        public int? Position { get; set; }

        public GTSyncServer SyncServer { get; set; }


        public override bool Equals(object obj)
        {
            if (!(obj is GTSyncServerEnvRelationEntity other))
            {
                return false;
            }
            return this.IntId == other.IntId;
        }

        public override int GetHashCode()
        {
            return IntId.GetHashCode();
        }
    }
}
