/*
 * Holds one bindable record with comment, display name, id, lock flag, key name and sort position,
 * with change notification supplied by the PostSharp aspect; it also acts as its own comparer,
 * treating records with the same IntId as equal.
 */
using System.Collections.Generic;
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB.DTO
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTCreoLicFilesDto : GTBindableBaseNoValidation, IEqualityComparer<GTCreoLicFilesDto>
    {
        public string Comment { get; set; }
        public string DisplayName { get; set; }
        public long IntId { get; set; }
        public bool Locked { get; set; }
        public string PsfKeyName { get; set; }
        public int SortPos { get; set; }
        public bool Equals(GTCreoLicFilesDto x, GTCreoLicFilesDto y)
        {
            // Any null argument makes the result false, even when both are null.
            if (x == null || y == null) return false;
            return x.IntId == y.IntId;
        }

        public int GetHashCode(GTCreoLicFilesDto obj)
        {
            // The hash uses only IntId, matching Equals, so records with the same IntId land in
            // the same bucket.
            return -2551651 + obj.IntId.GetHashCode();
        }
    }
}
