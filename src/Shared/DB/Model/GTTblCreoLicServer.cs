/*
 * Maps each table row to an object whose Equals and GetHashCode both rest on the IntId key, so
 * sets and dictionaries treat rows with one IntId as one entry whatever the other columns hold.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table( "TblCreoLicServer" )]
public sealed class GTTblCreoLicServer
{
    public int BackupBehavior { get; set; }
    public int Behavior       { get; set; }
    public string Comment { get; set; }
    public string CreoLicServer { get; set; }
    public string DisplayName   { get; set; }
    [Key] public long IntId        { get; set; }
    public int        IsBackup     { get; set; }
    public int        Locked       { get; set; }
    public int        SortPos      { get; set; }

    public override bool Equals( object obj )
    {
        // A null argument fails the type pattern, so the method returns false.
        if( !( obj is GTTblCreoLicServer entity ) )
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
