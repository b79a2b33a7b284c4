/*
 * Compares the current process's environment variables with the environment settings of a chosen
 * Creo project, for side-by-side display. The constructor fills the left side from the process
 * environment, and each change of SelectedRight reloads the right side. Each load rebuilds its own
 * name-keyed dictionary and then calls DoCompare. DoCompare merges the keys of both dictionaries,
 * sorts them and refills Left and Right, so that row i on each side refers to the same key.
 */
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTEnvSettingsAnalyzeViewModel : GTBindableBaseNoValidation
    {
        private Dictionary<string, GTEnvironmentSettingCompare> _helpDictLeft;

        private Dictionary<string, GTEnvironmentSettingCompare> _helpDictRight;

        private GTCreoProject _selectedRight;

        public GTEnvSettingsAnalyzeViewModel(IEnumerable<IGTGenericProject> registry, GTCreoProject prj)
        {
            Left = new ObservableCollection<GTEnvironmentSettingCompare>();
            Right = new ObservableCollection<GTEnvironmentSettingCompare>();
            // Only GTCreoProject entries are kept, even though the collection is typed for any
            // IGTGenericProject.
            Registry = new ObservableCollection<IGTGenericProject>(registry.OfType<GTCreoProject>());
            // Left loads first; the right side then loads through the SelectedRight setter rather
            // than directly.
            LoadLeftSide();
            SelectedRight = prj;
        }

        public ObservableCollection<GTEnvironmentSettingCompare> Left { get; set; }

        public ObservableCollection<IGTGenericProject> Registry { get; set; }

        public ObservableCollection<GTEnvironmentSettingCompare> Right { get; set; }

        public GTCreoProject SelectedRight
        {
            get => _selectedRight;
            set
            {
                // The right side is reloaded only when SetProperty reports that the value changed.
                if (SetProperty(ref _selectedRight, value))
                {
                    LoadRightSide();
                }
            }
        }

        private void DoCompare()
        {
            // These checks matter because the first DoCompare call, made from LoadLeftSide in the
            // constructor, runs before _helpDictRight has ever been assigned.
            if (_helpDictLeft == null)
            {
                _helpDictLeft = new Dictionary<string, GTEnvironmentSettingCompare>();
            }

            if (_helpDictRight == null)
            {
                _helpDictRight = new Dictionary<string, GTEnvironmentSettingCompare>();
            }

            List<string> maxList = new List<string>();

            if (_helpDictLeft.Count > 0)
            {
                maxList.AddRange(_helpDictLeft.Select(x => x.Key));
            }

            if (_helpDictRight.Count > 0)
            {
                // Only keys found solely on the right are appended. For example, left {A,B} and
                // right {B,C} give {A,B,C}.
                maxList.AddRange(_helpDictRight.Where(x => !maxList.Contains(x.Key)).Select(x => x.Key));
            }

            Left.Clear();
            Right.Clear();

            // Sorting the merged keys gives both columns the same order, which keeps their rows
            // aligned.
            foreach (var item in maxList.OrderBy(x => x))
            {
                if (_helpDictLeft.TryGetValue(item, out GTEnvironmentSettingCompare valueLeft))
                {
                    // A key missing on the right, or a value that differs after an invariant
                    // case-insensitive comparison, marks the entry unequal. So "C:\Tools" and
                    // "c:\tools" count as equal.
                    if (!_helpDictRight.TryGetValue(item, out GTEnvironmentSettingCompare valueRight) ||
                        !valueRight.Value.Equals(valueLeft.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        valueLeft.IsEquals = false;
                    }
                    else
                    {
                        valueLeft.IsEquals = true;
                    }

                    Left.Add(valueLeft);
                }
                else
                {
                    // An empty placeholder keeps the row count equal on both sides when the key
                    // exists only on the right.
                    Left.Add(new GTEnvironmentSettingCompare(string.Empty, string.Empty, false));
                }

                if (_helpDictRight.TryGetValue(item, out GTEnvironmentSettingCompare valueRight2))
                {
                    if (!_helpDictLeft.TryGetValue(item, out GTEnvironmentSettingCompare valueLeft2) ||
                        !valueLeft2.Value.Equals(valueRight2.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        valueRight2.IsEquals = false;
                    }
                    else
                    {
                        valueRight2.IsEquals = true;
                    }

                    Right.Add(valueRight2);
                }
                else
                {
                    // This mirrors the left-side placeholder for keys that exist only on the left.
                    Right.Add(new GTEnvironmentSettingCompare(string.Empty, string.Empty, false));
                }
            }
        }

        private void LoadLeftSide()
        {
            Left.Clear();
            _helpDictLeft = new Dictionary<string, GTEnvironmentSettingCompare>();

            // Load Left side
            foreach (DictionaryEntry envEntry in Environment.GetEnvironmentVariables())
            {
                // Assigning through the indexer overwrites a repeated key instead of throwing.
                _helpDictLeft[envEntry.Key.ToString()] = new GTEnvironmentSettingCompare(envEntry.Key.ToString(), envEntry.Value.ToString(), false);
            }

            DoCompare();
        }

        private void LoadRightSide()
        {
            Right.Clear();
            _helpDictRight = new Dictionary<string, GTEnvironmentSettingCompare>();

            // With no project selected, the right dictionary stays empty, so every left entry is
            // marked unequal and faces a placeholder.
            if (SelectedRight == null)
            {
                DoCompare();
                return;
            }

            // Load Right side
            foreach (DictionaryEntry envEntryLeft in SelectedRight.App.GetEnvSettings())
            {
                // Each item from GetEnvSettings is read as a DictionaryEntry, with its key and
                // value turned into strings.
                _helpDictRight[envEntryLeft.Key.ToString()] = new GTEnvironmentSettingCompare(envEntryLeft.Key.ToString(), envEntryLeft.Value.ToString(), false);
            }

            DoCompare();
        }
    }
}
