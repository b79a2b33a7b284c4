/*
 * Gives the table-mapped entity equality by Id: it equals any IGTCreoSystemEnvs object with the
 * same Id and hashes from that Id.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Database.Model.System;
using Database.Model.Templates.System;

namespace Shared.DB.Model
{
    [Table("TblSYSTEMCREO")]
    [GTCreoSystemEnvsAspect]
    public sealed partial class GTTblCreoSystemEnv
    {
        public override bool Equals(object obj)
        {
            IGTCreoSystemEnvs other = obj as IGTCreoSystemEnvs;
            if (other == null)
            {
                return false;
            }
            // Only Ids are compared, so two instances with Id 5 are equal even when other fields
            // differ.
            return GTDatabaseExtensions.AsInterface(this).Id == other.Id;
        }

        public override int GetHashCode()
        {
            // Hashing the same Id keeps equal objects in the same hash bucket.
            return GTDatabaseExtensions.AsInterface(this).Id.GetHashCode();
        }
    }
}
