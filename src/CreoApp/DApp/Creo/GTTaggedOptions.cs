/*
 * Keeps per-tag on/off options for a project and saves the user's choices as project
 * customizations. Each GTTaggedConfig reads its Enabled state from a JSON key/value entry stored
 * under "taggedOpt" plus the tag when it is constructed. After that, it writes or removes that
 * entry whenever Enabled changes. GTTagList holds one config per tag, comparing tags without
 * regard to case, and answers whether a tag is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.ViewModel;
using Newtonsoft.Json;
using PostSharp.Patterns.Model;
using Shared.ViewModel;
using Shared.DApp.Generic;
using Shared.Extensions;

namespace CreoApp.DApp.Creo
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed partial class GTTaggedConfig : GTBindableBaseNoValidation
    {
        /// <summary>
        /// Not assigned by the constructor, so it keeps the default false. SaveCustomization
        /// compares each new value against it to choose between storing and removing the entry.
        /// </summary>
        private readonly bool _origEnabled;
        private readonly IGTGenericProject _prj;
        private readonly string _tag;
        private bool _enabled;
        /// <summary>
        /// Stays false while DoCustomization restores the saved value, so the Enabled setter does
        /// not write back the value it has just read.
        /// </summary>
        private bool _init;

        public GTTaggedConfig(string tag, IGTGenericProject prj)
        {
            _tag = tag;
            _prj = prj;
            // Must run after _prj is assigned, because it reads that project's customizations.
            DoCustomization();
        }

        public bool Custom { get; set; }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                var changed = SetProperty(ref _enabled, value);
                // Saves only after initialisation and only on a real change. The load in
                // DoCustomization and repeated assignments of the same value therefore leave the
                // stored customizations untouched.
                if (_init && changed)
                {
                    SaveCustomization(value);
                }
                // Raised on every set, even when the value did not change.
                OnPropertyChanged(nameof(Enabled));
            }
        }

        public string Tag => _tag;

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // Equality requires the exact same runtime type and then compares tags ignoring case,
            // so "Part" and "PART" are equal.
            return ReferenceEquals(this, obj) || obj.GetType() == GetType() && Equals((GTTaggedConfig)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same case-insensitive comparer as Equals, so equal configs hash alike; a
            // null tag hashes to 0.
            return _tag == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_tag);
        }

        private void DoCustomization()
        {
            _init = false;
            var customConfigs = _prj.Customizations;

            const string col = "taggedOpt";
            // For tag "abc" the key is "taggedOptabc". The lookup below compares keys
            // case-sensitively with ==.
            var key = col + _tag;
            var prjConfig = customConfigs.FirstOrDefault(x => x.Key == key);
            // With no saved entry, Enabled keeps its default of false.
            if (prjConfig == null)
            {
                _init = true;
                return;
            }

            // The stored JSON holds both the tag and the flag; only the flag is used.
            var kvp = JsonConvert.DeserializeObject<KeyValuePair<string, bool>>(prjConfig.Value);
            Enabled = kvp.Value;
            _init = true;
        }

        private bool Equals(GTTaggedConfig other)
        {
            return string.Equals(_tag, other._tag, StringComparison.OrdinalIgnoreCase);
        }

        private void SaveCustomization(bool val)
        {
            const string col = "taggedOpt";
            var key = col + Tag;
            var kvp = new KeyValuePair<string, bool>(Tag, val);
            // Only a value that differs from _origEnabled is stored, and going back to it deletes
            // the entry, so the store holds just the deviations.
            if (val != _origEnabled)
            {
                UserContext.UserCustomization.AddUserCustomization(_prj.Id, _prj.ProjectType, key, JsonConvert.SerializeObject(kvp));
            }
            else
            {
                UserContext.UserCustomization.RemoveUserCustomization(_prj.Id, _prj.ProjectType, key);
            }
        }
    }
    /// <summary>
    /// Collection of tagged configs that keeps tags unique regardless of case and raises change
    /// notifications as configs are added.
    /// </summary>
    public class GTTagList : System.Collections.ObjectModel.ObservableCollection<GTTaggedConfig>
    {
        public void Add(string tag, IGTGenericProject p)
        {
            // Skips tags already present in any casing and tags that IsEmpty rejects, so
            // duplicates in AddRange input are silently dropped.
            if (Contains(tag) || tag.IsEmpty())
                return;
            base.Add(new GTTaggedConfig(tag, p));
        }

        public void AddRange(IEnumerable<string> tags, IGTGenericProject p)
        {
            foreach (var t in tags)
                Add(t, p);
        }

        public bool IsEnabled(string x)
        {
            try
            {
                // First throws when no config matches, and the catch turns that into false, so
                // unknown tags read as disabled.
                return this.First(y => string.Equals(x, y.Tag, StringComparison.OrdinalIgnoreCase)).Enabled;
            }
            catch
            {
                return false;
            }
        }

        #region Private Members

        internal bool Contains(string x)
        {
            return this.Any(taggedConfig => string.Equals(x, taggedConfig.Tag, StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
