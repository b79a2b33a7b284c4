using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Shared.DB.DTO;
using Shared.DB.Enums;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.ViewModel
{
  /// <summary>
  /// the entry for the computer groups in the authentification view
  /// </summary>
  public class GTComputerGroupEntryViewModel
    : GTContextBasedObservableCollection<GTSimpleGroupEntryDto>
  {
    private bool _isInit;

    public void FetchNamedComputerGroupsEntries(long id)
    {
      //to avoid update in database
      _isInit = false;

      FillList(SutDbContext.Db.GetNamedComputerGroupsEntriesAsList(id));
      _isInit = true;
    }

    public void OnRemoveComputerFromGroup(long cid, long rid, GTAccessGroupType type)
    {
      SutDbContext.Db.RemoveComputerFromRole(cid, rid);

      //remove from observableCollection
      var item = this.First(x => x.Id == cid);
      // First throws if cid is not in the list; the database removal has already happened by then.
      Remove(item);
    }

    internal void FetchComputerGroupsEntries(long id)
    {
      //to avoid update in database
      _isInit = false;

      _isInit = true;
    }

    internal void LoadAllComputers(bool addEmpty)
    {
      _isInit = false;
      FillList(SutDbContext.Db.GetAllComputerAsList());
      if (addEmpty)
      {
        // The blank row with id -1 is the entry form for a new computer.
        Add(new(string.Empty, GTGroupType.Computer, -1));
      }

      _isInit = true;
    }

    internal void OnDelete(long id)
    {
      // Looked up before deleting so that an unknown id throws before anything changes in the
      // database.
      var item = this.First(x => x.Id == id);
      SutDbContext.Db.DeleteComputer(id);
      Remove(item);
    }

    /// <summary>
    /// return value != null we have to update the id of the dataContext
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal GTSimpleGroupEntryDto OnSave(long id)
    {
      var item = this.First(x => x.Id == id);

      if (!_isInit)
      {
        return item;
      }

      //save in database
      item = SutDbContext.Db.SaveComputer(item);

      //the problem ist, that it seems not to work when that last item left the view
      if (id == 0)
      {
        //insert one more item because the last item was moved into the database
        Add(new(string.Empty, GTGroupType.Computer, 0));
      }

      return item;
    }

    private void FillList(IEnumerable<GTSimpleGroupEntryDto> entries)
    {
      //clear old data
      Clear();

      foreach (var entry in entries)
      {
        Add(entry);
      }
    }
  }
}
