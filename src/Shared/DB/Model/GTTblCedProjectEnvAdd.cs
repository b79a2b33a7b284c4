/*
 * Maps rows of table CEDProjectEnvAdd to parameter name and value pairs linked by CedProjectId to
 * a CED project. Identity comes from the CedProjectEnvAddId key alone.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

	
[Table("CEDProjectEnvAdd")]
public sealed class GTTblCedProjectEnvAdd
{
	#region GT Members
            [Key] 
		public long CedProjectEnvAddId  
		{
			get;
			set;
		}

		public long? CedProjectId  
		{
			get;
			set;
		}

		public string Param  
		{
			get;
			set;
		}

		public string ParamValue  
		{
			get;
			set;
		}

	#endregion GT Members

	#region public fct
    public override bool Equals(object obj)
    {
        return obj is GTTblCedProjectEnvAdd a && CedProjectEnvAddId == a.CedProjectEnvAddId;
    }

    /// <summary>
    /// Equal keys give equal hashes, so this agrees with Equals; for example, key 1 hashes to 1,
    /// times 397 gives 397.
    /// </summary>
    public override int GetHashCode()
    {
        return CedProjectEnvAddId.GetHashCode() * 397;
    }

    #endregion public fct
}
