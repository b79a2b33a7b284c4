/*
 * Maps a TblShadowUser row with an object SID, a comment, three alias variants and a GTYesNo lock
 * flag, and equality and hash use IntId only.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblShadowUser")]
public sealed class GTShadowUserEntity
{
    public GTYesNo BlnLocked { get; set; }

    [Key]
    public long IntId { get; set; }

    public string ObjectSid { get; set; }

    public string TxtComment { get; set; }

    public string TxtSutAlias { get; set; }

    public string TxtSutAliasLong { get; set; }

    public string TxtSutAliasShort { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTShadowUserEntity other))
        {
            return false;
        }
        // Two rows holding the same ObjectSid but different IntId values count as different.
        return this.IntId == other.IntId;
    }

    public override int GetHashCode()
    {
        return IntId.GetHashCode();
    }
}
