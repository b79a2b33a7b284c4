/*
 * Maps a row of the TblInvProjectPathLib table to an entity whose equality and hash depend only on
 * Id. SetProps copies the editable path fields from a matching DTO.
 */
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System.Dto;
using Shared.DB.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Shared.DB.Model
{
	[Table("TblInvProjectPathLib")]
	public class GTTblInvProjectPathLib : IGTInvLibEntity
	{
		[Key]
		public long Id { get; set; }
		public string LibPath { get; set; }
		public long? OriginalId { get; set; }
		public string PathName { get; set; }
		public GTInvLibType PathType { get; set; }
		public long UsageId { get; set; }
		public GTUsageType UsageType { get; set; }
		public override bool Equals(object obj)
		{
			if (obj is not GTTblInvProjectPathLib model) return false;
			return Id == model.Id;
		}
		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
		public void SetProps(IGTInvLibDto dto)
		{
			// A DTO of any other type leaves the entity untouched. Id, OriginalId, UsageId and
			// UsageType are never copied here.
			if(dto is not GTTblInvProjectPathLibDto libDto) 
				return;
			LibPath = libDto.LibPath;
			PathType = libDto.PathType;
			PathName = libDto.PathName;
		}
	}
}
