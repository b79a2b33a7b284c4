/*
 * Builds a view-model entry for one configuration group. The constructor stores the group's values
 * and then runs Modify, which derives GroupingType, AccessGroupType and Icon from ConfigType. Unit
 * groups also use a caller-supplied grouping label and look up an optional image file named after
 * a folder. SetGroupingType reruns the same derivation, so Modify is the one place where these
 * derived properties are recomputed.
 */
using GARDENOR;
using PostSharp.Patterns.Model;
using Quartz.Util;
using Shared.DB.Enums;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;
using System.IO;

namespace Shared.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTConfigGroup : GTBindableBaseNoValidation, IGTConfigGroup
    {

        public GTConfigGroup(long id, string name, string description, string groupingType, long systemEnvId,
            GTConfigType configType, bool locked, string folderName, bool isVisible)
        {
            Id = id;
            Name = name;
            Description = description;
            SystemEnvId = systemEnvId;
            ConfigType = configType;
            Locked = locked;
            IsVisible = isVisible;
            // This must be set before Modify runs, because the Unit branch reads it to choose
            // GroupingType and the icon.
            _groupingType = groupingType;
            Modify(folderName);
        }

        #region Implement IGTConfigGroup

        public string Description { get; set; }
        private string _groupingType;

        public string GroupingType { get; set; }

        public object Icon { get; set; }

        public long Id { get; }


        public string ImageSource { get; set; }

        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            // The setter raises its change notification itself instead of relying on an
            // auto-property.
            set { _isVisible = value; OnPropertyChanged(nameof(IsVisible)); }
        }


        public string Name { get; set; }


        public int SortPos { get; set; }


        public long SystemEnvId { get; }

        #endregion Implement




        public GTAccessGroupType AccessGroupType { get; private set; }

        public GTConfigType ConfigType { get; } = GTConfigType.Global;

        /// <summary>
        /// Updates the stored label and reruns Modify, which can change GroupingType, the icon and
        /// ImageSource.
        /// </summary>
        public void SetGroupingType(string groupType, string folderName)
        {
            // The check compares against the derived GroupingType, not _groupingType. For non-Unit
            // types GroupingType holds the display name, so a different groupType still reaches
            // Modify, which then overwrites the label with that display name again.
            if (GroupingType == groupType)
                return;

            _groupingType = groupType;
            Modify(folderName);
        }


        public bool Locked { get; set; }


        /// <summary>
        /// Tries the .svg, then .png, then .jpg file and returns the first that exists, or null.
        /// For folderName "Pumps", Pumps.svg wins over Pumps.png if both are present.
        /// </summary>
        private string GetUnitIcon(string path, string folderName)
        {
            string svgPath = GTFileUtil.PathCombine(path, $"{folderName}.svg");
            if (File.Exists(svgPath))
                return svgPath;

            string pngPath = GTFileUtil.PathCombine(path, $"{folderName}.png");
            if (File.Exists(pngPath))
                return pngPath;

            string jpgPath = GTFileUtil.PathCombine(path, $"{folderName}.jpg");
            if (File.Exists(jpgPath))
                return jpgPath;

            return null;
        }

        private void Modify(string folderName)
        {
            // The display name is the default label. Only the Unit branch replaces it. The Create
            // branch sets no AccessGroupType, so that property keeps its earlier value.
            GroupingType = GTEnumHelperUtil.GetDisplayNameAttribute(ConfigType);
            switch (ConfigType)
            {
                case GTConfigType.Computer:
                    AccessGroupType = GTAccessGroupType.Computergroup;
                    Icon = new SVGImage.SVG.SVGImage() { Source = "GARDENOR;component/Icons/gardenor_computer_stroke.svg", Width = 20, Height = 20 };
                    break;
                case GTConfigType.Global:
                    AccessGroupType = GTAccessGroupType.Standard;
                    Icon = new SVGImage.SVG.SVGImage() { Source = "GARDENOR;component/Icons/gardenor_configurator_konfiguration_stroke.svg", Width = 20, Height = 20 };
                    break;
                case GTConfigType.User:
                    AccessGroupType = GTAccessGroupType.Usergroup;
                    Icon = new SVGImage.SVG.SVGImage() { Source = "GARDENOR;component/Icons/gardenor_starter_menu_user_stroke.svg", Width = 20, Height = 20 };
                    break;
                case GTConfigType.Unit:
                    AccessGroupType = GTAccessGroupType.Unit;
                    // When _groupingType is empty, the label falls back to "UNIT".
                    GroupingType = !_groupingType.IsEmpty() ? _groupingType : "UNIT";
                    string svgImage = "gardenor_unit_stroke";
                    if(Id == -10L)
                        svgImage = "gardenor_unit_breakpoint";
                    // This test runs after the Id test, so a "Last" grouping replaces the
                    // breakpoint icon.
                    if(GroupingType == "Last")
                        svgImage = "gardenor_unit_last";
                    Icon = new SVGImage.SVG.SVGImage() { Source = $"GARDENOR;component/Icons/{svgImage}.svg", Width = 25, Height = 25 };
                    // With a null folderName, ImageSource keeps its previous value. If no matching
                    // file exists, it becomes null.
                    if (folderName != null) ImageSource = GetUnitIcon(GTFileUtil.PathCombine(GTAppUtil.GetRootDir(null), "configuration", "_Images"), folderName);

                    break;
                case GTConfigType.Create:
                    Icon = new SVGImage.SVG.SVGImage() { Source = "GARDENOR;component/Icons/Add.svg", Width = 20, Height = 20 };
                    break;
                default:
                    break;
            }


        }



    }
}
