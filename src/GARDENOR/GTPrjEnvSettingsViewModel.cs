/*
 * Holds a project's additional environment settings as an observable list of parameter/value rows
 * for editing. FetchData reloads the rows and appends one blank entry row. Saving and deleting
 * look up a row by its id, pass it to the database class chosen by the project type, and then
 * update the list. After the blank row is saved as a new setting, another blank row is appended
 * for the next entry.
 */
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Core.DApp.CoCreate;
using App_CED.Database;
using Database.Model.Templates.System;
using CreoApp.Database;
using GARDENOR.Shared;
using GARDENOR.Shared.ViewModel;
using Shared.Extensions;
using System.Linq;

namespace GARDENOR
{ 
    namespace ViewModel
    {
        public class GTPrjEnvSettingsViewModel : GARDENOR.Shared.ViewModel.GTContextBasedObservableCollection<GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto>
        {
            public void FetchData(long prjId, System.Type t)
            {
                // Clearing first stops repeated fetches from stacking rows from an earlier project
                // onto this one.
                this.Clear();

                GetEnvSettings(prjId, t);

                // This trailing blank row, with its id left unset, is where the user types a new
                // setting; SaveEnvSettings treats an id of 0 as this row.
                this.Add(new GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto { IntProjectId = prjId, TxtParam = "", TxtParamValue = "" });
            }

            public GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto OnSave(long id, System.Type t)
            {
                return SaveEnvSettings(id, t);
            }

            internal void OnDelete(int id, System.Type t)
            {
                // First throws if no row in the list has this id.
                GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto currentDto = this.First(x => x.IntProjectEnvAddId == id);

                bool Success = false;

                // Each supported project type maps to its own database class; for any other type
                // Success stays false and the row is kept.
                if (t == typeof(GTCreoProject))
                {
                    Success =  new GTCreoDatabase().DeletePrjEnvAddSetting(currentDto);
                }
                else if (t == typeof(GTModelingProject))
                {
                    Success = new GTCedDatabase().DeletePrjEnvAddSetting(currentDto);
                }
                else if (t == typeof(GTSolidWorksProject))
                {
                    Success = new GTSolidWorksDatabase().DeletePrjEnvAddSetting(currentDto);
                }
                else if (t == typeof(GTInventorProject))
                {
                    Success = new GTInventorDatabase().DeletePrjEnvAddSetting(currentDto);
                }
                else if (t == typeof(GTAutoCadProject))
                {
                    Success = new GTAutoCadDatabase().DeletePrjEnvAddSetting(currentDto);
                }

                // The row is removed locally only after the database reports success, so the list
                // keeps matching what is stored.
                if (Success)
                {
                    this.Remove(currentDto);
                }
            }
            
            private void GetEnvSettings(long prjId, System.Type t)
            {
                // Rows are read through the shared context rather than the per-type database
                // classes that save and delete use.
                var UnfinishedSettings = SutDbContext.Db.GetPrjEnvSettings(prjId, t);

                foreach (var u in UnfinishedSettings)
                {
                    this.Add(u);
                }
            }
             
            private GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto SaveEnvSettings(long id, System.Type t)
            {
                var CurrentVM = this.First(x => x.IntProjectEnvAddId == id);

                // A row with no parameter name is not stored, and the null return tells the caller
                // that nothing was saved.
                if (CurrentVM.TxtParam.IsEmpty())
                {
                    return null;
                }

                GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto Dto = new GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto();

                if (t == typeof(GTCreoProject))
                {
                    Dto = new GTCreoDatabase().SavePrjEnvAddSetting(CurrentVM);
                }
                else if (t == typeof(GTModelingProject))
                { 
                    Dto = new GTCedDatabase().SavePrjEnvAddSetting(CurrentVM);
                }
                else if (t == typeof(GTSolidWorksProject))
                {
                    Dto = new GTSolidWorksDatabase().SavePrjEnvAddSetting(CurrentVM);
                }
                else if (t == typeof(GTInventorProject))
                {
                    Dto = new GTInventorDatabase().SavePrjEnvAddSetting(CurrentVM);
                }
                else if (t == typeof(GTAutoCadProject))
                {
                    Dto = new GTAutoCadDatabase().SavePrjEnvAddSetting(CurrentVM);
                }

                // The stored id is copied back, so a blank row saved with id 0 and stored as 17
                // becomes row 17 and later saves update that record.
                CurrentVM.IntProjectEnvAddId = Dto.IntProjectEnvAddId;

                // An id of 0 means the blank entry row was just stored, so a new blank row is
                // appended for the next entry.
                if (id == 0)
                {
                    this.Add(new GARDENOR.Shared.DB.DTO.GTTblProjectEnvAddDto { IntProjectId = CurrentVM.IntProjectId, TxtParam = "", TxtParamValue = "" });
                }

                return CurrentVM;
            }
        }
    }
}
