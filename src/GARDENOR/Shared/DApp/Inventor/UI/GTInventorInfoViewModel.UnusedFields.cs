/*
 * Part of GTInventorInfoViewModel: declares four more config view-model fields and an Inventor
 * version field, with no logic of their own here.
 */
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;

namespace GARDENOR.Shared.DApp.Inventor.UI;

public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
{
    private GTGenericConfigViewModel configOctonary;
    private GTGenericConfigViewModel configNonary;
    private GTGenericConfigViewModel configDenary;
    private GTGenericConfigViewModel configUndenary;
    private GTInventorVersion invVersion;
}
