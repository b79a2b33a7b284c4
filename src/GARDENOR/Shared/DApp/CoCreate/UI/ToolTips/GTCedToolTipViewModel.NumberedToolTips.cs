/*
 * Holds twenty-six numbered admin parameter tooltip slots for the tooltip view model, each a
 * private nullable property that reads and writes its own backing field directly. No property
 * raises change notification, checks its value or touches another slot, so writing one slot never
 * affects the others and the last write wins. Slots 16 through 26 also have Get and Set methods
 * that forward to the property. No call order is required.
 */
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;

public partial class GTCedToolTipViewModel: GTAbstractToolTipViewModel
{
    /// <summary>
    /// Slot numbers are zero-padded to two digits, so slot 1 is AdminToolTip01 and slot 10 is
    /// AdminToolTip10; any code that builds or matches these names by number must pad the same way.
    /// The getter returns whatever the field holds, and null means the slot holds no tooltip.
    /// </summary>
    private GTAdminParameterToolTip? AdminToolTip01
    {
        get => this.adminToolTip01;
        set => this.adminToolTip01 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip02
    {
        get => this.adminToolTip02;
        set => this.adminToolTip02 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip03
    {
        get => this.adminToolTip03;
        set => this.adminToolTip03 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip04
    {
        get => this.adminToolTip04;
        set => this.adminToolTip04 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip05
    {
        get => this.adminToolTip05;
        set => this.adminToolTip05 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip06
    {
        get => this.adminToolTip06;
        set => this.adminToolTip06 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip07
    {
        get => this.adminToolTip07;
        set => this.adminToolTip07 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip08
    {
        get => this.adminToolTip08;
        set => this.adminToolTip08 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip09
    {
        get => this.adminToolTip09;
        set => this.adminToolTip09 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip10
    {
        get => this.adminToolTip10;
        set => this.adminToolTip10 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip11
    {
        get => this.adminToolTip11;
        set => this.adminToolTip11 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip12
    {
        get => this.adminToolTip12;
        set => this.adminToolTip12 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip13
    {
        get => this.adminToolTip13;
        set => this.adminToolTip13 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip14
    {
        get => this.adminToolTip14;
        set => this.adminToolTip14 = value;
    }

    /// <summary>
    /// AdminToolTip15 is the highest slot without Get and Set methods in this file; from
    /// AdminToolTip16 on, each slot has both.
    /// </summary>
    private GTAdminParameterToolTip? AdminToolTip15
    {
        get => this.adminToolTip15;
        set => this.adminToolTip15 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip16
    {
        get => this.adminToolTip16;
        set => this.adminToolTip16 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip17
    {
        get => this.adminToolTip17;
        set => this.adminToolTip17 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip18
    {
        get => this.adminToolTip18;
        set => this.adminToolTip18 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip19
    {
        get => this.adminToolTip19;
        set => this.adminToolTip19 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip20
    {
        get => this.adminToolTip20;
        set => this.adminToolTip20 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip21
    {
        get => this.adminToolTip21;
        set => this.adminToolTip21 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip22
    {
        get => this.adminToolTip22;
        set => this.adminToolTip22 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip23
    {
        get => this.adminToolTip23;
        set => this.adminToolTip23 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip24
    {
        get => this.adminToolTip24;
        set => this.adminToolTip24 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip25
    {
        get => this.adminToolTip25;
        set => this.adminToolTip25 = value;
    }

    private GTAdminParameterToolTip? AdminToolTip26
    {
        get => this.adminToolTip26;
        set => this.adminToolTip26 = value;
    }

    /// <summary>
    /// Returns exactly what AdminToolTip16 yields, null included; as a method it can be passed as a
    /// method group where a Func returning GTAdminParameterToolTip? is expected.
    /// </summary>
    private GTAdminParameterToolTip? GetAdminToolTip16() => this.AdminToolTip16;

    /// <summary>
    /// Writes through the property rather than the field, so calling this and assigning
    /// AdminToolTip16 directly take the same path; passing null clears the slot.
    /// </summary>
    private void SetAdminToolTip16(GTAdminParameterToolTip? value) => this.AdminToolTip16 = value;

    /// <summary>
    /// Slots 17 through 26 repeat the slot 16 pattern, and each pair reads or writes only its own
    /// numbered property, so the number in the method name must match the property it forwards to
    /// or reads and writes would land in a different slot.
    /// </summary>
    private GTAdminParameterToolTip? GetAdminToolTip17() => this.AdminToolTip17;

    private void SetAdminToolTip17(GTAdminParameterToolTip? value) => this.AdminToolTip17 = value;

    private GTAdminParameterToolTip? GetAdminToolTip18() => this.AdminToolTip18;

    private void SetAdminToolTip18(GTAdminParameterToolTip? value) => this.AdminToolTip18 = value;

    private GTAdminParameterToolTip? GetAdminToolTip19() => this.AdminToolTip19;

    private void SetAdminToolTip19(GTAdminParameterToolTip? value) => this.AdminToolTip19 = value;

    private GTAdminParameterToolTip? GetAdminToolTip20() => this.AdminToolTip20;

    private void SetAdminToolTip20(GTAdminParameterToolTip? value) => this.AdminToolTip20 = value;

    private GTAdminParameterToolTip? GetAdminToolTip21() => this.AdminToolTip21;

    private void SetAdminToolTip21(GTAdminParameterToolTip? value) => this.AdminToolTip21 = value;

    private GTAdminParameterToolTip? GetAdminToolTip22() => this.AdminToolTip22;

    private void SetAdminToolTip22(GTAdminParameterToolTip? value) => this.AdminToolTip22 = value;

    private GTAdminParameterToolTip? GetAdminToolTip23() => this.AdminToolTip23;

    private void SetAdminToolTip23(GTAdminParameterToolTip? value) => this.AdminToolTip23 = value;

    private GTAdminParameterToolTip? GetAdminToolTip24() => this.AdminToolTip24;

    private void SetAdminToolTip24(GTAdminParameterToolTip? value) => this.AdminToolTip24 = value;

    private GTAdminParameterToolTip? GetAdminToolTip25() => this.AdminToolTip25;

    private void SetAdminToolTip25(GTAdminParameterToolTip? value) => this.AdminToolTip25 = value;

    /// <summary>
    /// Slot 26 is the highest numbered slot, so this getter and the setter below close the
    /// sequence.
    /// </summary>
    private GTAdminParameterToolTip? GetAdminToolTip26() => this.AdminToolTip26;

    /// <summary>
    /// The setter returns nothing, so a caller that needs the stored value reads it back with
    /// GetAdminToolTip26; assigning null empties slot 26 like any other slot.
    /// </summary>
    private void SetAdminToolTip26(GTAdminParameterToolTip? value) => this.AdminToolTip26 = value;
}
