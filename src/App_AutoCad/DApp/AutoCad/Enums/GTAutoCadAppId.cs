/*
 * Describes each product variant by name, display name, product id, executable and application
 * type. AutoCad and AutoCadLt share product id "101", so only the executable and application type
 * tell them apart.
 */
using Shared.Enums.Attributes;

namespace App_AutoCad.DApp.AutoCad.Enums;

public enum GTAutoCadAppId 
{
    [GTString("AutoCAD")]
    [GTDisplayName("AutoCAD")] 
    [GTProductId("101")]
    [GTExec("acad.exe")] 
    [GTApplicationType("ACAD")]
    AutoCad = 0,
    [GTString("AutoCAD Architecture")]
    [GTDisplayName("AutoCAD Architecture")]
    [GTProductId("104")]
    [GTExec("acad.exe")] 
    [GTApplicationType("ACA")]
    Architecture = 1,
    [GTString("AutoCAD Mechanical")]
    [GTDisplayName("AutoCAD Mechanical")]
    [GTProductId("105")]
    [GTExec("acad.exe")] 
    [GTApplicationType("ACADM")]
    Mechanical = 2,
    [GTString("AutoCAD LT")]
    [GTDisplayName("AutoCAD LT")]
    [GTProductId("101")] 
    [GTExec("acadlt.exe")] 
    [GTApplicationType("ACADLT")]
    AutoCadLt = 3,
}
