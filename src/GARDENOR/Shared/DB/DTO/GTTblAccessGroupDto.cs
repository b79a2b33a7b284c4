/*
 * Holds one access group's bindable data: id, name, comment, lock flag and image file name.
 * Setting the image name also derives a full image path. Equality and hashing use only the id, and
 * the icon is chosen from the id.
 */
using Shared.ViewModel;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using SVGImage.SVG;
using System.Windows.Controls;
using PostSharp.Patterns.Model;
using System;
using Shared;
using Shared.Util;
using Shared.Extensions;

namespace GARDENOR.Shared.DB.DTO;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTTblAccessGroupDto : GTBindableBaseNoValidation
{
    public bool BlnLocked { get; set; }

    public object Icon => GetStandardIcon();

    public string ImageSource { get; set; }

    public string Img
    {
        get { return _img; }
        set
        {
            // SetProperty returns true only when the value changed, so the path below is
            // recomputed only then.
            if (SetProperty(ref _img, value))
            {
                OnPropertyChanged();
                // An empty name clears the path; otherwise "a.png" becomes
                // root/configuration/_Images/a.png.
                ImageSource = Img.IsEmpty() ? string.Empty : GTFileUtil.PathCombine(GTAppUtil.GetRootDir(), "configuration", "_Images", value);
            }

        }
    }

    public long IntId { get; set; }

    public string TxtComment { get; set; } = null!;

    public string TxtGroupName { get; set; } = null!;
    private string _img;

    /// <summary>
    /// Two instances with the same IntId are equal even if their names or comments differ.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (obj == null)
            return false;

        if (this == obj) return true;

        if (obj is GTTblAccessGroupDto other)
            return other.IntId == IntId;

        return false;
    }

    /// <summary>
    /// Hashing the id alone keeps hash codes consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return IntId.GetHashCode();
    }

    private object GetStandardIcon()
    {
        // Ids 1 and 2 get fixed PNG icons and every other id gets the SVG role icon. Each read of
        // Icon builds a new 20x20 control.
        return IntId switch
        {
            //Everyone
            1 => new Image { Source = new BitmapImage(new Uri(GTAbstractGlobals.BaseUri, "Icons/EveryoneRole.png")), Width = 20, Height = 20 },

            //Admin
            2 => new Image { Source = new BitmapImage(new Uri(GTAbstractGlobals.BaseUri, "Icons/AdministratorRole.png")), Width = 20, Height = 20 },

            //Group
            _ => new SVGImage.SVG.SVGImage { Source = "GARDENOR;component/Icons/Role.svg", Width = 20, Height = 20 }
        };
    }
}
