/*
 * Describes a project record with its launch settings (executable, arguments, directories) and
 * exposes several inherited base fields under other property names, so reading or writing an alias
 * reads or writes the base value itself.
 */
using GARDENOR.Shared.DB.DTO;

using Shared.Enums.SUT;

namespace Shared.DB.Model
{
    /// <summary>
    ///     Standard GARDENOR SUT.
    /// </summary>
    public class GTFreeStyleProjectDto : GTGenericProjectDto
    {
        public string CommandArgs { get; set; }
        public string Comment { get; set; }
        public string CustomImage { get; set; }
        public string DataDir { get; set; }
        public string Executable { get; set; }
        public GTYesNo Hidden
        {
            get => this.IsHidden;
            set => this.IsHidden = value;
        }
        /// <summary>
        /// Alias for ProjectId: setting either one updates the same stored value.
        /// </summary>
        public long IntId { get => this.ProjectId; set => this.ProjectId = value; }
        public GTYesNo Locked
        {
            get => this.IsLocked;
            set => this.IsLocked = value;
        }
        public string ProjectDir { get; set; }
        public int SortPos { get; set; }
        public GTYesNo UseProjectGroup
        {
            get => this.UseGroups;
            set => this.UseGroups = value;
        }

        public string WorkingDir { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so any reference-type fields, inherited ones
        /// included, are shared with the original.
        /// </summary>
        public override object Clone() => MemberwiseClone();
    }
}
