/*
 * Declares view-model operations on library entries: loading all entries for an owner id, usage
 * type and library type, finding one by string id, saving, and deleting by id.
 */
using Database.Model.Templates.System.Dto;
using App_Inventor.DApp.Inventor.Enums;
using Shared.DB.Enums;

namespace GARDENOR.DApp.Inventor.UI.ViewModel;
#region IGTInvLibEntryModel
public interface IGTInvLibEntryModel {
  IGTInvLibDto? Find(string? id);
  void LoadAllLibraries(long id, GTUsageType usageType, GTInvLibType libType);
  void OnDelete(long id);
  IGTInvLibDto OnSave(long id, GTUsageType usageType, GTInvLibType libType);
}
#endregion
