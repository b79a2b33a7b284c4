/*
 * Holds one project grouping for data binding, with setters that keep dependent state in step.
 * Setting Image also sets DisplayedImage, Color drives the custom background, Description
 * refreshes DescriptionVisibility, and GroupType decides ReadOnly.
 */
using PostSharp.Patterns.Model;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;
using Shared.ViewModel;
using System;
using System.Windows;
using System.Windows.Media;

namespace Shared.DB.Model
{
   [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
   public class GTProjectGroupingDto : GTColoredBindableBase
   {
      //Fields
      private string _color;
      private string _description;
      private string _displayedImage;
      private GTProjectGrouping _groupType;
      private string _image;

      //Properties
      public string BadgeValue { 
         get; 
         set; 
      } 

      public string Color
      {
         get => _color;
         set
         {
            if (SetProperty(ref _color, value))
            {
               // The background is only updated when SetProperty reports a change.
               SetCustomBackground(value);
            }
         }
      }
      public string Description
      {
         get => _description;
         set
         {
            SetProperty(ref _description, value);
            // This is raised on every assignment, even an unchanged one, so bindings always
            // re-read the visibility.
            OnPropertyChanged(nameof(DescriptionVisibility));
         }
      }

      public Visibility DescriptionVisibility
      {
         // Null, empty or whitespace-only text collapses the description; for example "  " trims
         // to empty and gives Collapsed.
         get => Description?.Trim().IsEmpty() ?? true ? Visibility.Collapsed : Visibility.Visible;
      }

      public string DisplayedImage
      {
         // A stored file name is combined with the projects image folder; without one, the group
         // type's string attribute is used as the image.
         get => !_displayedImage.IsEmpty() ? GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), _displayedImage) : GroupType.GetStringAttribute();
         set => SetProperty(ref _displayedImage, value);
      }

      public GTProjectGrouping GroupType
      {
         get => _groupType;
         set
         {
            SetProperty(ref _groupType, value);
            // Any group type other than the enum default makes the grouping read-only.
            ReadOnly = value != default(GTProjectGrouping);
         }
      }

      public string Image
      {
         get => _image;
         set
         {
            if (SetProperty(ref _image, value))
            {
               DisplayedImage = value;
            }
         }
      }
      public long IntId { get; set; } 
      public bool Locked { get; set; } 
      public string Name { get; set; } 
      public SolidColorBrush OptimalForeGround { get; set; }
      public long Pos { get; set; } 
      public bool ReadOnly { get; set; } 
      public bool ShowInApp { get; set; } 
   } 
}
