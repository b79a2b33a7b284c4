/*
 * Maps each table row to an object whose identity rests on its IntId key alone, so equality and
 * hashing ignore every other column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Shared.DB.Enums;

namespace Shared.DB.Model;

[Table( "TblPsfFileAggregation" )]
public sealed class GTPsfFileAggregationEntity
{
    public GTAccessGroupType AccessType { get; set; }
    [Key] public long        IntId { get; set; }
    public long PsfKeyId { get; set; }
    public long UserId             { get; set; }

    public override bool Equals( object obj )
    {
        // A null argument or any other type fails the pattern match, so the method returns false.
        if( !( obj is GTPsfFileAggregationEntity entity ) )
        {
            return false;
        }

        return IntId == entity.IntId;
    }

    public override int GetHashCode()
    {
        return IntId.GetHashCode();
    }
}
