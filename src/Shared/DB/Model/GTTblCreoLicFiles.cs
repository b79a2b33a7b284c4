/*
 * Maps each table row to an object compared only by its IntId key, so instances that share an
 * IntId are equal even when their other columns differ.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table( "TblCreoLicFiles" )]
public sealed class GTTblCreoLicFiles
{
    public string Comment { get; set; }
    public string DisplayName { get; set; }
    [Key] public long IntId       { get; set; }
    public int        Locked      { get; set; }
    public string     PsfKeyName  { get; set; }
    public int        SortPos     { get; set; }
    public override bool Equals( object obj )
    {
        if( !( obj is GTTblCreoLicFiles entity ) )
        {
            return false;
        }

        return IntId == entity.IntId;
    }

    public override int GetHashCode()
    {
        // Hashes the same key that Equals compares, so objects that are equal land in one hash
        // bucket.
        return IntId.GetHashCode();
    }
}
