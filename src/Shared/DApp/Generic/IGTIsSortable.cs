/*
 * Item with a group and sort position that loads its data by id.
 */
namespace Shared.DApp.Generic
{
    public interface IGTIsSortable
    {
        int GroupPos { get; set; }
        int SortPos { get; set; }
        void FetchData(long id);
    }
}
