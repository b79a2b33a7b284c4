/*
 * Treats two projects as equal when their project ids match, accepting any IGTAcadProject as the
 * other side, and hashes that same id so equal objects hash alike.
 */
using App_AutoCad.DApp.AutoCad.Enums;

using Database.Model.System;
using Database.Model.Templates.System;

using Shared.DApp;
using Shared.Enums.SUT;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model
{
    [Table("TblAutoCadProject")]
    [GTAcadProjectAspect]
    public partial class GTTblAutoCadProject
    {
        public override bool Equals(object obj)
        {
            // Null, or any object that does not implement IGTAcadProject, is never equal.
            if (!(obj is IGTAcadProject b))
            {
                return false;
            }

            return this.AsInterface().ProjectId == b.ProjectId;
        }

        public override int GetHashCode()
        {
            return  this.AsInterface().ProjectId.GetHashCode();
        }

    }
}
