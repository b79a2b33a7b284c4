/*
 * Reads project option entries from commented lines of a configuration text into a
 * GTProjectOptionsCustomizationContext. Without the advanced extension licence flag in Globals it
 * returns an empty context. Otherwise it builds one regex from the comment signs and the string
 * values of the static public fields of GTStarterConfigOptions. For each matching line it takes
 * the option name and value and stores the trimmed value in the matching property, so a later line
 * for the same option overwrites an earlier one.
 */
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Creo;

using Shared.Extensions;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace GARDENOR.Shared.DApp.Generic.ConfigTasks;

public static class GTProjectOptionsBuilderUtil
{
    public static GTProjectOptionsCustomizationContext SearchForProjectOptions(
        IEnumerable<string> content, string commentSign, string commentEndSign = "",
        params string[] commentSigns)
    {
        GTProjectOptionsCustomizationContext options =
            new GTProjectOptionsCustomizationContext();

        if (!GTContextProvider.LazyLoadContext.Globals.Value.HasAdvExtLic)
        {
            return options;
        }

        // Holds the comment end sign; every value is passed through TrimEnd with it before
        // whitespace is trimmed.
        var rgxSigns = new List<string> { commentEndSign };
        var listSigns = new List<string> { commentSign };
        listSigns.AddRange(commentSigns);
        // GetValue(null) reads static fields, and each field value becomes one option name in the
        // regex alternation.
        var options_filds = typeof(CreoApp.DApp.Creo.ConfigTasks.GTStarterConfigOptions)
            .GetFields()
            .Select(x => x.GetValue(null).ToString());

        // The lookbehind requires a comment sign directly before the match. The greedy .* then
        // settles on the last option name followed by optional spaces, "=" and a non-empty value.
        // Example with sign "!": the line "! gardenor_display_name = My Proj" gives group 1
        // "gardenor_display_name" and group 2 "My Proj".
        var regEx = new Regex($"(?<={string.Join("|", listSigns.Select(Regex.Escape))}).*({string.Join("|",options_filds)})\\s*=\\s*(.+)");

        foreach (string item in content.Where(x => regEx.IsMatch(x)))
        {
            var match = regEx.Match(item);

            string optionName = match.Groups[1].Value;
            string optionValue = match.Groups[2].Value;

            switch (optionName)
            {
                case "gardenor_display_name":
                    options.DisplayName = optionValue.TrimEnd(rgxSigns).Trim();
                    break;
                case "gardenor_selection_name":
                    options.SelectionName = optionValue.TrimEnd(rgxSigns).Trim();
                    break;
                case "gardenor_selection_default":
                    // True only for "true", "1" or "yes", ignoring case; any other text gives
                    // false.
                    options.DefaultSelection = string.Equals(optionValue.TrimEnd(rgxSigns).Trim(), "true", System.StringComparison.OrdinalIgnoreCase) || string.Equals(optionValue.TrimEnd(rgxSigns).Trim(), "1", System.StringComparison.OrdinalIgnoreCase) || string.Equals(optionValue.TrimEnd(rgxSigns).Trim(), "yes", System.StringComparison.OrdinalIgnoreCase);
                    break;
                case "gardenor_is_selectable":
                    options.IsSelectable = string.Equals(optionValue.TrimEnd(rgxSigns).Trim(), "true", System.StringComparison.OrdinalIgnoreCase) || string.Equals(optionValue.TrimEnd(rgxSigns).Trim(), "1", System.StringComparison.OrdinalIgnoreCase) || string.Equals(optionValue.TrimEnd(rgxSigns).Trim(), "yes", System.StringComparison.OrdinalIgnoreCase);
                    break;
                case "gardenor_description":
                    options.Description = optionValue.TrimEnd(rgxSigns).Trim();
                    break;
                case "gardenor_auto_activate_base_lic":
                    options.AutoActivateBaseLic = optionValue.TrimEnd(rgxSigns).Trim();
                    break;
                case "gardenor_is_read_only_base_lic":
                    options.IsReadOnlyBaseLic = optionValue.TrimEnd(rgxSigns).Trim();
                    break;
                case "gardenor_requires_base_lic":
                    options.RequiresBaseLic = optionValue.TrimEnd(rgxSigns).Trim();
                    break;
                case "gardenor_creo_lic_display_name":
                    options.LicDisplayName = optionValue.TrimEnd(rgxSigns).Trim();
                    break;
                case "gardenor_creo_lic":
                    options.LicString = optionValue.TrimEnd(rgxSigns).Trim();
                    // A licence string entry also marks the context as having licences.
                    options.HasLicenses = true;
                    break;
                case "gardenor_selectable_pos":
                    // A parse failure leaves pos at 0, so "abc", "0" and "-2" all become
                    // int.MaxValue, while "3" stays 3.
                    _ = int.TryParse(optionValue.TrimEnd(rgxSigns).Trim(), out var pos);
                    options.Position = (pos > 0) ? pos : int.MaxValue;
                    break;
            }
        }

        // Checked on every line, commented or not, and independently of the regex.
        if (content.Any(x => x.Contains("gardenor_choose")))
        {
            options.HasChooseKeys = true;
        }

        return options;
    }

}
