/*
 * Fills this observable collection with the PSF key usage records for an id and access group type,
 * sorted by SortPos, with one record per display name.
 */
using System.Linq;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Shared.DB.Enums;

namespace GARDENOR.ViewModel;

public class GTPsfGroupViewModel : GTContextBasedObservableCollection<GTPsfKeyUsageDto>
{
    public void Fetch(long id, GTAccessGroupType type)
    {
        Clear();
        // Because Where runs lazily, each record is checked against records already added, so only
        // the first record by SortPos is kept for each display name.
        foreach (var rec in SutDbContext.Db.GetPsfKeyUsage(id, type).OrderBy(x => x.SortPos).Where(l => !this.Any(x => string.Equals(x.DisplayName, l.DisplayName))))
            Add(rec);

    }
}
