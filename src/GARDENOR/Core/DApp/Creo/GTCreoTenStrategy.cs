namespace GARDENOR.Core.DApp.Creo;

using Api.Enums.SUT;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Util;

internal class GTCreoTenStrategy : GTCreoNineStrategy
{
    public override string GetProeRelease()
    {
        return "creo" + Definition.Release[..2];
    } 
}
