/*
 * Maps environment variable names in both directions: each key is a GARDENOR_ or GTFC_ name and
 * its value is the matching name under the other scheme. GetNewName looks a name up among the
 * values and returns its key. GetOldName looks a name up among the keys and returns its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.Shared.Const.Translate;

[Serializable]
internal class GTEnvTranslator : Dictionary<string, string>
{
    /// <summary>
    /// Add throws on a duplicate key, so each left-hand name may appear only once or construction
    /// fails. Lookups use the default string comparer, so they are case-sensitive.
    /// </summary>
    public GTEnvTranslator()
    {
        Add("GARDENOR_PROERELEASE", "SUT_PROERELEASE");
        Add("GARDENOR_ROOT_DIR", "SUT_ROOT_DIR");
        Add("GARDENOR_MC", "SUTMC");
        Add("GARDENOR_DATA", "SUTDATA");
        Add("GARDENOR_CFG_LW", "STOOLS_CFG_LW");
        Add("GTFC_ADMIN", "TBXADMIN");
        Add("GARDENOR_PROJECT_DIR_NAME", "APPL_PROJECT_DIR");
        Add("GARDENOR_USER", "STOOLS_USER");
        Add("GARDENOR_USERLONG", "STOOLS_USER_LONG");
        Add("GARDENOR_USERSHORT", "STOOLS_USER_SHORT");
        Add("GARDENOR_PLOT_CONFIG_DIR", "PLOT_CONFIG_DIR");
        Add("GARDENOR_PLOT_FILE_DIR", "PLOT_FILE_DIR");
        Add("GARDENOR_TRAIL_DIR", "TRAIL_DIR");
        Add("GARDENOR_USER_LW", "USER_LW");
        Add("GARDENOR_WCSRVNAME", "SUT_WCSRVNAME");
        Add("GARDENOR_WCCONTEXTTYPE", "SUT_WCCONTEXTTYPE");
        Add("GARDENOR_WCWS", "SUT_WCWS");
        Add("GARDENOR_WCSRVURL", "SUT_WCSRVURL");
        Add("GARDENOR_WCCONTEXT", "SUT_WCCONTEXT");
        Add("GARDENOR_PROJECT_NAME", "SUT_PROJECT_NAME");
        Add("GARDENOR_PROEDATECODE", "SUT_PROEDATECODE");
        Add("GARDENOR_USER_CONFIG_DIR", "USER_CONFIG_DIR");
    }

    /// <summary>
    /// Searches the values, so it costs a scan of all entries. For example, "SUTMC" returns
    /// "GARDENOR_MC", and an unknown name such as "PATH" comes back unchanged.
    /// </summary>
    public string GetNewName(string oldValue)
    {
        if (ContainsValue(oldValue))
        {
            // If several keys ever shared a value, the first pair in enumeration order would win.
            return this.FirstOrDefault(x => x.Value == oldValue).Key;
        }

        return oldValue;
    }

    /// <summary>
    /// Looks the name up by key: "GARDENOR_MC" gives "SUTMC". Unlike GetNewName, an unknown name
    /// gives null because TryGetValue leaves the out value at its default.
    /// </summary>
    public string GetOldName(string newValue)
    {
        TryGetValue(newValue, out var oldValue);

        return oldValue;
    }
}
