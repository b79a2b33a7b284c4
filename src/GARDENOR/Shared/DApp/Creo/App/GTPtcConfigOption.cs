#region using directives

using System;
using System.IO;
using System.Security;
using System.Windows.Automation.Peers;
using Shared.ViewModel;



using PostSharp.Patterns.Model;
using System.Runtime.CompilerServices;



using System.Windows;
using PostSharp.Patterns.Threading;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using GARDENOR.Shared.DApp.Creo.Definitions;
using GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation;

#endregion
namespace GARDENOR.Shared.DApp.Creo.App
{
    /// <summary>
    /// The aspect raises change notifications for the settable auto-properties, such as NearestKey,
    /// NearestValue, Path, IsDefaultOption, IsEquals and Validation, so bound views refresh without
    /// handwritten notification code. Index, Key and Value have no setter, so they can only get a
    /// value during construction and are never announced as changed afterwards.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTPtcConfigOption : GTBindableBaseNoValidation
    {
        public GTPtcConfigOption(int index, string key, string value, string path)
        {
            Index = index;
            Key = key;
            Value = value;
            Path = path;
        }

        //The default option, to set the value for the creating file config
        public string DefaultOption { get; set; }

        //indicates the original index of this item
        //this can be used to indicate a search end
        public int Index { get; }

        //indicates if this option is default(this current value is the same with the original value)
        public bool IsDefaultOption { get; set; }

        //indicates if this option is same as config file(this value is the same with the new agent file's initial value)
        public bool IsEquals { get; set; }

        //Indicating value's change effect for this option
        public string Key { get; }

        //the key for the option
        public string NearestKey { get; set; }

        //The value for the option
        public string NearestValue { get; set; }

        //Indicating the node path for setting the value of the nearest value
        public string Path { get; set; }

        //Indicates the result of the config validation item on the data provider obj
        public GTConfigValidationResult Validation { get; set; }

        //the value for the setting json object
        public string Value { get; }
    }
}
