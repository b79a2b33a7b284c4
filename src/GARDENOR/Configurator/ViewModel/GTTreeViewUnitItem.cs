using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoMapper;
using GARDENOR.Configurator.Utility;
using PostSharp.Patterns.Model;
using Shared.DB.DTO;
using System.Collections.ObjectModel;
using Shared.DB.Enums;
using Shared.ViewModel;
using GARDENOR.Shared.DApp.Generic;

namespace GARDENOR.Configurator.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTTreeViewUnitItem : GTBindableBaseNoValidation
    {
        #region Fields

        private bool _isSelected;

        #endregion

        #region GTTreeViewUnitItem Custom Properties

        public System.Drawing.Brush BackgroundColor { get; set; }
        /// <summary>
        /// Replacing the whole collection is reported by the aspect. Adding or removing children is
        /// reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<GTTreeViewUnitItem> Children { get; set; }
        public string GroupingType { get; set; }
        public long Id { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>
        /// IsSelected has an explicit body, so the class-level aspect excludes it and does not
        /// raise its change event. It has to raise the event itself.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Without this call the bound tree view would not see selection changes. The event
                // is raised on every set, even when the value stays the same.
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsVisible { get; set; }
        public string Name { get; set; }
        public GTTreeViewUnitItem Parent { get; set; }
        public GTProjectType ProjectType { get; set; }
        public long UnitId { get; set; }
        public GTAccessGroupType UnitType { get; set; }

        #endregion

        /// <summary>
        ///  For projects we shouldnt use this. For projects we could create unit item directly from db object.
        /// </summary>

        private GTTreeViewUnitItem CreateNewUnitFromtChild(GTTreeViewUnitItemDto child)
        {
            var _unit = new GTTreeViewUnitItem(child,this);

            return _unit;
        }
    }
}
