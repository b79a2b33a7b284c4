/*
 * Maps a TblInventorProjectEnvAdd row holding a Param name and value with an optional ProjectId.
 * Equality and hashing use only ProjectEnvAddId, so sets and dictionaries key these objects by
 * that column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Shared.DB.Model
{
	[Table("TblInventorProjectEnvAdd")]
	public sealed class GTTblInventorProjectEnvAdd
	{
		public string Param { get; set; }
		public string ParamValue { get; set; }
		[Key]
		public long ProjectEnvAddId { get; set; }
		public long? ProjectId { get; set; }

		public override bool Equals(object obj)
		{
			if (obj is not GTTblInventorProjectEnvAdd model) return false;
			return ProjectEnvAddId == model.ProjectEnvAddId;
		}
		public override int GetHashCode()
		{
			return ProjectEnvAddId.GetHashCode();
		}
	}
}
