/*
 * Shows the configuration options of two Creo projects side by side and flags which options match.
 * Choosing a project on either side rebuilds that side's key-to-option dictionary from the
 * project's config data. While the other side's list is empty, the chosen side's options are
 * simply listed in key order. Otherwise DoCompare rebuilds both lists as aligned rows. The two
 * dictionaries are the state DoCompare reads, and Left and Right are the public collections it
 * fills.
 */
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.App;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation
{
    [NotifyPropertyChanged]
    public class GTCompareViewModel : GTBindableBaseNoValidation
    {
        #region Fields 
        /// <summary>
        /// Maps each option key to its option for one side. Each is rebuilt on every selection
        /// change and is null until that side is first loaded.
        /// </summary>
        private Dictionary<string, GTPtcConfigOption> _helpDictLeft;
        private Dictionary<string, GTPtcConfigOption> _helpDictRight;
        private GTCreoProject _selectedLeft;
        private GTCreoProject _selectedRight;
        #endregion

        public GTCompareViewModel(IEnumerable<IGTGenericProject> registry, GTCreoProject prj)
        {
            // Only the GTCreoProject entries of the registry are kept. Assigning SelectedLeft runs
            // LoadLeftSide when the value changes; Right is still empty then, so the left options
            // are only listed, not compared.
            Registry = new ObservableCollection<IGTGenericProject>(registry.OfType<GTCreoProject>());
            SelectedLeft = prj;
        }

        public ObservableCollection<GTPtcConfigOption> Left
        {
            get;
            set;
        } = new ObservableCollection<GTPtcConfigOption>();

        public ObservableCollection<IGTGenericProject> Registry
        {
            get;
            set;
        } = new ObservableCollection<IGTGenericProject>();

        public ObservableCollection<GTPtcConfigOption> Right
        {
            get;
            set;
        } = new ObservableCollection<GTPtcConfigOption>();

        public GTCreoProject SelectedLeft
        {
            get => _selectedLeft;
            set
            {
                if (SetProperty(ref _selectedLeft, value))
                {
                    LoadLeftSide();
                }
            }
        }

        public GTCreoProject SelectedRight
        {
            get => _selectedRight; set
            {
                if (SetProperty(ref _selectedRight, value))
                {
                    LoadRightSide();
                }
            }
        }

        private void DoCompare()
        {
            List<string> maxList;
            maxList = _helpDictLeft.Values.Select(x => x.Key).ToList();
            maxList.AddRange(_helpDictRight.Values.Where(x => !maxList.Contains(x.Key)).Select(x => x.Key));

            Left.Clear();
            Right.Clear();
            // Each key yields one row in both lists, with an empty placeholder option where a side
            // lacks the key, so the rows stay index-aligned. For example, left {a=1, b=X} and
            // right {b=x, c=2} give rows a, b, c. Left then holds a, b, placeholder and Right
            // holds placeholder, b, c. IsEquals is true only for b, because values compare
            // case-insensitively.
            foreach (var item in maxList.OrderBy(x => x))
            {
                if (_helpDictLeft.TryGetValue(item, out GTPtcConfigOption l))
                {
                    // IsEquals is set on the option objects held in the dictionaries, so it
                    // changes in place and is recomputed on every compare.
                    if (!_helpDictRight.TryGetValue(item, out GTPtcConfigOption r) || !r.Value.Equals(l.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        l.IsEquals = false;
                    }
                    else
                    {
                        l.IsEquals = true;
                    }
                    Left.Add(l);
                }
                else
                {
                    Left.Add(new GTPtcConfigOption(-1, "", "", ""));
                }

                if (_helpDictRight.TryGetValue(item, out GTPtcConfigOption r1))
                {
                    if (!_helpDictLeft.TryGetValue(item, out GTPtcConfigOption l1) || !l1.Value.Equals(r1.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        r1.IsEquals = false;
                    }
                    else
                    {
                        r1.IsEquals = true;
                    }
                    Right.Add(r1);
                }
                else
                {
                    Right.Add(new GTPtcConfigOption(-1, "", "", ""));
                }
            }
        }

        private void LoadLeftSide()
        {
            Left.Clear();

            _helpDictLeft = new();
            // mapkey entries are skipped; if a key repeats, the last option wins.
            if (SelectedLeft != null)
            foreach (var item in SelectedLeft.Model.AppViewModel.GetConfigData().Where(x => x.Key != "mapkey").ToList())
            {
                _helpDictLeft[item.Key] = item;
            }

            // With the other side empty there is nothing to align against, so this side is listed
            // in key order. Otherwise DoCompare clears and refills both lists.
            if (Right.Count == 0)
            {
                foreach (var item in _helpDictLeft.Values.OrderBy(x => x.Key))
                {
                    Left.Add(item);
                }
            }
            else
            {
                DoCompare();
            }
        }

        private void LoadRightSide()
        {
            Right.Clear();

            _helpDictRight = new();
            if (SelectedRight != null)
            foreach (var item in SelectedRight.Model.AppViewModel.GetConfigData().Where(x => x.Key != "mapkey").ToList())
            {
                _helpDictRight[item.Key] = item;
            }

            // Mirrors LoadLeftSide: if Left holds no rows, the right options are shown alone in
            // key order.
            if (Left.Count == 0)
            {
                foreach (var item in _helpDictRight.Values.OrderBy(x => x.Key))
                {
                    Right.Add(item);
                }
            }
            else
            {
                DoCompare();
            }
        }
    }
}
