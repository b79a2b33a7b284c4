/*
 * Maps a TblProjectCustom row, a string key and value attached to a project, and turns it into a
 * display label. GetCustomValueText tests the key in a fixed order, and the first match picks the
 * format. Language keys are resolved according to ProjectType. Any unmatched key is read as a
 * numeric start key, shown by its display name from GTCreoDatabase.GetAllPsfKeys, or as the raw
 * value if no key matches.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Api.Enums.SUT;
using CreoApp.Database;
using GARDENOR.Shared.DApp.Generic;
using Shared.Enums;
using Shared.i18n;

namespace GARDENOR.Shared.Config;

[Table("TblProjectCustom")]
public class GTTblProjectCustom
{
    public long CustomProjectId { get; set; }
    [StringLength(255)] public string CustomProjectName { get; set; }

    [Key] public long Id { get; set; }
    [StringLength(255)] public string Key { get; set; }
    public long ProjectId { get; set; }
    public GTProjectType ProjectType { get; set; }
    [StringLength(255)] public string Value { get; set; }

    public string GetCustomValueText()
    {
        if (Key == null) return string.Empty;

        // Only these first two tests ignore case, so a key such as configLang is formatted as a
        // language, not as a config value.
        if (Key.ToLower() == "favorite") return string.Empty;
        if (Key.ToLower().Contains("lang")) return GetLangValue();
        if (Key.Contains("prjOpt")) return $"ProjectOption: {Value}";
        if (Key.Contains("config")) return $"Config: {Value}";
        if (Key.Contains("taggedOpt")) return $"TaggedOption: {Value}";
        return GetStartkeyValue();
    }

    private string GetLangValue()
    {
        switch (ProjectType)
        {
            case GTProjectType.Creo:
            {
                // Creo language values must be integer text; int.Parse throws on anything else.
                var intId = int.Parse(Value);
                return $"Language: {((GTCreoLangId)intId).GetDisplayNameAttribute()}";

            }
            case GTProjectType.Modeling:
            {
                var modelValue = Value.StartsWith("Ced_Lang_")
                    ? GTLangUtil.GetTranslation(Value)
                    : Value;
                return $"Language: {modelValue}";

            }
            default:
                return $"Language: {Value}";
        }
    }

    private string GetStartkeyValue()
    {
        var keys = new GTCreoDatabase().GetAllPsfKeys();
        return $"Startkey: {keys.FirstOrDefault(x => x.IntId == int.Parse(Value))?.DisplayName ?? Value}";
    }
}
