/*
 * Builds one node of the configurator tree from a group, project, role, stored project item or
 * stored unit link. Every public constructor chains into the private one, which sets the shared
 * fields and an empty Children list. Stored groups and unit links then load their children from
 * the database, and each child does the same, so the whole stored subtree is built at construction
 * time.
 */
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoMapper;
using GARDENOR.Shared.DB.DTO;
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

        /// <summary>
        /// Backing field for IsSelected, whose explicit accessors are left out of the class-level
        /// change notification.
        /// </summary>
        private bool _isSelected;

        #endregion

        /// <summary>
        /// A new item (dropped on the tree) has no database row yet, Id 0; the root keeps the id of its group.
        /// </summary>
        public GTTreeViewUnitItem(GTConfigGroup group, GTTreeViewUnitItem parent, bool isNew)
            : this(parent, isNew ? 0 : group.Id, group.Id, group.AccessGroupType, group.Name, group.IsVisible)
        {
            GroupingType = group.GroupingType;
            // A new group has Id 0 and no stored rows yet, so it skips the child query.
            if (!isNew)
                AddChildUnits();
        }

        /// <summary>
        /// UnitId keeps project.Id even when Id is 0 for a new node. No children are loaded for
        /// projects.
        /// </summary>
        public GTTreeViewUnitItem(GTSimpleProjectDto project, GTTreeViewUnitItem parent, bool isNew)
            : this(parent, isNew ? 0 : project.Id, project.Id, GTAccessGroupType.Project, project.Name, true) => ProjectType = project.ProjectType;

        /// <summary>
        /// Roles take their ids from IntId and load no children.
        /// </summary>
        public GTTreeViewUnitItem(GTTblAccessGroupDto role, GTTreeViewUnitItem parent, bool isNew)
            : this(parent, isNew ? 0 : role.IntId, role.IntId, GTAccessGroupType.Role, role.TxtGroupName, true)
        {
        }

        /// <summary>
        /// Id is the stored row (IntId) and UnitId the referenced item (ItemId). The type comes
        /// from the DTO rather than being fixed.
        /// </summary>
        public GTTreeViewUnitItem(GTTreeViewPrjItemDto item, GTTreeViewUnitItem parent)
            : this(parent, item.IntId, item.ItemId, item.ItemType, item.Name, true) => ProjectType = item.ProjectType;

        public GTTreeViewUnitItem(GTTreeViewUnitItemDto child, GTTreeViewUnitItem parent)
            : this(parent, child.IntId, child.Unit.IntId, GTAccessGroupType.Unit, child.Unit.TxtUnitName, child.IsVisible)
        {
            GroupingType = child.Unit.UnitTyp;
            // Each child built here calls AddChildUnits again, so loading recurses down the stored
            // hierarchy.
            AddChildUnits();
        }

        private GTTreeViewUnitItem(GTTreeViewUnitItem parent, long id, long unitId, GTAccessGroupType unitType, string name, bool isVisible)
        {
            Parent = parent;
            Id = id;
            UnitId = unitId;
            UnitType = unitType;
            Name = name;
            IsVisible = isVisible;
            // Children must exist before the public constructor bodies run, because AddChildUnits
            // adds to it.
            Children = new ObservableCollection<GTTreeViewUnitItem>();
        }

        #region GTTreeViewUnitItem Custom Properties

        public System.Drawing.Brush BackgroundColor { get; set; }
        public ObservableCollection<GTTreeViewUnitItem> Children { get; set; }
        public string GroupingType { get; set; }
        public long Id { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Raised by hand because explicit properties are excluded from the automatic
                // notification.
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
            // Passing this sets the child's Parent link back to this node.
            var _unit = new GTTreeViewUnitItem(child,this);

            return _unit;
        }

        /// <summary>
        /// Each unit node reads its stored children (TblMultiUnitAggregation rows whose AncestorId is this
        /// node's Id; the root "Standard" is -1), and they read theirs in turn.
        /// </summary>
        private void AddChildUnits()
        {
            // ToList reads all rows before any child constructor issues its own nested query.
            foreach (var child in SutDbContext.Db.GetChildUnits(Id).ToList())
                Children.Add(CreateNewUnitFromtChild(child));
        }
    }
}
