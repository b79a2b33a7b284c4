/*
 * Project grouping kinds, each with a default sort position and a string through attributes.
 * Favorite, Custom and Unknown have empty strings and sort before every product grouping: Unknown
 * at -2, Favorite at -1, Custom at 0, and then the products from 100 up. Sort position does not
 * follow the numeric value, so sorting by one gives a different order than sorting by the other.
 */
using Shared.Enums.Attributes;

namespace Shared.Enums;

public enum GTProjectGrouping {
    [GTDefaultSortPos(-1)][GTString("")] Favorite = -1,
    [GTDefaultSortPos(0)][GTString("")] Custom = 0,
    [GTDefaultSortPos(-2)][GTString("")] Unknown = -2,
    /// <summary>
    /// Logo paths are pack URIs into the GARDENOR assembly's Logos folder.
    /// </summary>
    [GTDefaultSortPos(100)][GTString("/GARDENOR;component/Logos/creo_parametric.svg")] Parametric = 1,
    /// <summary>
    /// Simulate has value 3 and sort position 102. No member has value 2 or sort position 101.
    /// </summary>
    [GTDefaultSortPos(102)][GTString("/GARDENOR;component/Logos/creo_simulate.svg")] Simulate = 3,
    [GTDefaultSortPos(103)][GTString("/GARDENOR;component/Logos/SolidDesigner.svg")] DirectModeling = 4,
    [GTDefaultSortPos(104)][GTString("/GARDENOR;component/Logos/me10.svg")] DirectDrafting = 5,
    /// <summary>
    /// Apps has value 6 but sorts at 150, after Install at 111 and before MathCad at 200.
    /// </summary>
    [GTDefaultSortPos(150)][GTString("/GARDENOR;component/Logos/Freestyle.svg")] Apps=6,
    [GTDefaultSortPos(105)][GTString("/GARDENOR;component/Logos/Inventor.svg")] Inventor = 10,
    [GTDefaultSortPos(106)][GTString("/GARDENOR;component/Logos/SolidWorks.svg")] SolidWorks = 15,
    [GTDefaultSortPos(107)][GTString("/GARDENOR;component/Logos/AutoCad_ACAD.svg")] AutoCad = 20,
    [GTDefaultSortPos(108)][GTString("/GARDENOR;component/Logos/AutoCad_ACA.svg")] AutoCadArchitecture = 21,
    [GTDefaultSortPos(109)][GTString("/GARDENOR;component/Logos/AutoCad_ACADM.svg")] AutoCadMechanical = 22,
    [GTDefaultSortPos(110)][GTString("/GARDENOR;component/Logos/AutoCad_ACADLT.svg")] AutoCadLt = 23,
    [GTDefaultSortPos(111)][GTString("/GARDENOR;component/Logos/Install.svg")] Install = 24,
    [GTDefaultSortPos(200)][GTString("/GARDENOR;component/Logos/MathCad.svg")] MathCad = 100,
    [GTDefaultSortPos(300)][GTString("/GARDENOR;component/Logos/Illustrate.svg")] Illustrate = 101,
    [GTDefaultSortPos(400)][GTString("/GARDENOR;component/Logos/Schematics.svg")] Schematics = 104,
    [GTDefaultSortPos(500)][GTString("/GARDENOR;component/Logos/keyshot.svg")] KeyShot = 105,
    /// <summary>
    /// DesignX has value 106 but sorts at 800, after CreoView at 600, which has value 107.
    /// </summary>
    [GTDefaultSortPos(800)][GTString("/GARDENOR;component/Logos/GeoMagicDesignX.svg")] DesignX = 106,
    [GTDefaultSortPos(600)][GTString("/GARDENOR;component/Logos/creoview.svg")] CreoView = 107,
}
