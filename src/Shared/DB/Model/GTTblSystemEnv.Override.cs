/*
 * Gives system environment table rows equality by Id, with Equals and GetHashCode both reading the
 * Id through AsInterface so that equal objects share a hash.
 */
using Database.Model.System;
using Database.Model.Templates.System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model
{
    [Table("TblSYSTEMENV")]
    [GTStandardSystemEnvAspect]
    public partial class GTTblSystemEnv
    {
        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Any IGTStandardSystemEnvs with the same Id counts as equal, not only this class;
            // null or any other type returns false.
            var gtObject = obj as IGTStandardSystemEnvs;

            if (gtObject == null)
            {
                return false;
            }

            return this.AsInterface().Id == gtObject.Id;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return this.AsInterface().Id.GetHashCode();
        }

        public GTTblSystemEnv()
        {
        }
    }
}
