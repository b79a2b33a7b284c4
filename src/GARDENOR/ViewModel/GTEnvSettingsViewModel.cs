/*
 * Holds the settings rows of one system environment in an observable list. The rows are loaded
 * from the database and followed by a blank row for entering a new setting. FetchData replaces the
 * list. OnSave writes an edited row back and, after saving the row passed with id 0, appends a
 * fresh blank row. OnDelete drops a row from the list only when the database delete reports
 * success.
 */
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Shared.Extensions;
using System.Linq;

namespace GARDENOR.ViewModel
{
    public class GTEnvSettingsViewModel : GTContextBasedObservableCollection<GTTblSystemEnvAddDto>
    {
        public GTEnvSettingsViewModel()
        {
            FetchData(1);
        }
        public void FetchData(long systemEnvId)
        {
            Clear();
            foreach (GTTblSystemEnvAddDto entry in SutDbContext.Db.GetEnvSettings(systemEnvId))
            {
                Add(entry);
            }
            // The trailing blank row leaves IntSystemEnvAddId unset, so OnSave and OnDelete reach
            // it by id 0.
            Add(new GTTblSystemEnvAddDto() { IntSystemEnvId = systemEnvId, TxtParam = "", TxtParamValue = "" });
        }
        public GTTblSystemEnvAddDto OnSave(long id, string key, string value)
        {

            // First throws if no row has this id.
            GTTblSystemEnvAddDto currSetting = this.First(x => x.IntSystemEnvAddId == id);
            // This reads the key already stored in the row, before key is applied, so a row whose
            // stored key is empty returns null and nothing is saved.
            if (currSetting.TxtParam.IsEmpty())
                return null;
            currSetting.TxtParamValue = value;
            currSetting.TxtParam = key;
            // The id comes back from the save, so a newly inserted row takes its database id.
            currSetting.IntSystemEnvAddId = SutDbContext.Db.SaveEnvSetting(currSetting).IntSystemEnvAddId;
            if(id == 0)
                Add(new GTTblSystemEnvAddDto() { IntSystemEnvId = currSetting.IntSystemEnvId, TxtParam = "", TxtParamValue = "" });
            return currSetting;
        }
        internal void OnDelete(long id)
        {
            GTTblSystemEnvAddDto currSetting = this.First(x => x.IntSystemEnvAddId == id);
            if (SutDbContext.Db.DeleteEnvSetting(currSetting))
            {
                Remove(currSetting);
            }
        }
    }
}
