/*
 * Keeps configuration view models per GTConfigProType: adds entries for a project's files, finds
 * them by file, clears them, and supplies selection pages and revalidation under the same method
 * names IGTGenericProject uses.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.DApp.Generic;
using GARDENOR.Shared;

namespace Shared.DApp;

public interface IGTViewModelHandler
{
    GTProjectOptionsInfo AddToConfigViewModel(IGTGenericProject prj, GTConfigProType type, string file,
        GTProjectOptionsCustomizationContext customizationContext);

    void ClearViewModels();
    GTProjectOptionsInfo FindInfoModel(string file, FileInfo fileInfo, GTConfigProType type);
    IGTAppViewModel GetAppViewModel();
    GTProjectOptionsInfo GetCproViewModelForConfigFile(GTConfigProType type, string file);
    List<List<object>> GetSelectionPages();
    /// <summary>
    /// For each type, this returns a string-keyed dictionary of view models, while GetViewModel
    /// returns a single one.
    /// </summary>
    GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetUnitViewModel(GTConfigProType type);
    GTGenericConfigViewModel GetViewModel(GTConfigProType type);
    void ReValidateSelectables();
}
