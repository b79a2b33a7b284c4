/*
 * Maps a TblFreeStyleProject row that describes a project to launch: executable, arguments, the
 * working, data and project directories, display name, image and sort position. It also holds
 * hidden, locked and project-group flags as GTYesNo values, and equality and hash rest on IntId
 * alone.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Shared.DB.Model;

[Table("TblFreeStyleProject")]
public sealed class GTFreeStyleProjectEntity
{
    public string CommandArgs { get; set; }

    public string Comment { get; set; }

    public string CustomImage { get; set; }

    public string DataDir { get; set; }

    public string DisplayName { get; set; }

    public string Executable { get; set; }

    public GTYesNo Hidden { get; set; }

    [Key]
    public long IntId { get; set; }

    public GTYesNo Locked { get; set; }

    public string ProjectDir { get; set; }

    public string ProjectName { get; set; }

    /// <summary>
    /// Sort key for display order, with no range check here.
    /// </summary>
    public int SortPos { get; set; }

    public GTYesNo UseProjectGroup { get; set; }

    public string WorkingDir { get; set; }

    public override bool Equals(object obj)
    {
        if (!(obj is GTFreeStyleProjectEntity other))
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
