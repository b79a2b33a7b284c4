/*
 * Supplies a fixed, ordered list of configuration areas whose display names follow the current
 * language. Each area keeps a translation key, and registers with the messenger on creation so
 * that a language change raises a change notice for Value, which bindings then re-read as a fresh
 * translation.
 */
using System.Collections.ObjectModel;
using PostSharp.Patterns.Model;
using GARDENOR.Shared.Config.Model;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// View model for a configuration area. Its value is the translation of its key and is refreshed on language change.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTConfigArea : GTBindableBaseNoValidation
    {
        public GTConfigArea(string key)
        {
            Key = key;
            GTMessenger.Register<GTLangChangeMessage>(this, LangChanged);
        }

        public string Key { get; set; }

        public string Value
        {
            get => GTLangUtil.GetTranslation(Key);
            // Assigning Value stores the given text as the key, so the getter then returns the
            // translation of that text.
            set => Key = value;
        }

        private void LangChanged(object recipient, GTLangChangeMessage obj) => OnPropertyChanged(nameof(Value));
    }

    public class GTConfigAreaViewModel : ObservableCollection<GTConfigArea>
    {
        /// <summary>
        /// The order of these calls is the order the areas appear in.
        /// </summary>
        public GTConfigAreaViewModel()
        {
            Add(new GTConfigArea("Config_Area_Client"));
            Add(new GTConfigArea("Config_Area_EnvAdd"));
            Add(new GTConfigArea("Config_Area_Sync"));
            Add(new GTConfigArea("Config_Area_GARDENORLicServer"));
            Add(new GTConfigArea("Config_Area_Net"));
            Add(new GTConfigArea("Config_Area_Creo"));
            Add(new GTConfigArea("Config_Area_Ced"));
            Add(new GTConfigArea("Config_Area_SolidWorks"));
            Add(new GTConfigArea("Config_Area_Inventor"));
            Add(new GTConfigArea("Config_Area_Wt"));
        }
    }
}
