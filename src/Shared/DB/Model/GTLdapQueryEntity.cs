/*
 * Maps a TblLdapQuery row holding a query text, a comment and a GTYesNo lock flag. Equality and
 * hashing use only IntId, so the query text is never compared.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblLdapQuery")]
public sealed class GTLdapQueryEntity
{
    public string Comment { get; set; }

    [Key]
    public long IntId { get; set; }

    public GTYesNo Locked { get; set; }

    public string Query { get; set; }

    public override bool Equals(object obj)
    {
        if (!(obj is GTLdapQueryEntity other))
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
