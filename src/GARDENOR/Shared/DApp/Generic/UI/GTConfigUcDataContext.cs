/*
 * Supplies the bindable data for a configuration user control: the config view model, its folder,
 * a title and the upload button's visibility. The starter and user contexts are stored as lazy
 * handles from the context provider and are resolved only when the private properties are first
 * read. FolderShort recomputes a shortened path from Folder on every read.
 */
using System;
using System.Windows;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.ViewModel;
using System.Windows.Controls;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Util;

namespace GARDENOR.Shared.DApp.Generic.UI;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTConfigUcDataContext : GTBindableBaseNoValidation
{
    #region PrivateFields

    private readonly Lazy<GTStarterContext> _starterContextLazy;

    private readonly Lazy<GTUserContext> _userContextLazy;

    #endregion

    #region PrivateProperties

    private GTStarterContext _starterContext => _starterContextLazy.Value;

    private GTUserContext _userContext => _userContextLazy.Value;

    #endregion

    public GTConfigUcDataContext(GTGenericConfigViewModel model, string title, bool isPrivateConfig)
    {
        _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        List = model;
        Folder = model.Folder;
        Title = title;
        // Collapsed, unlike Hidden, takes the button out of the layout when the config is not
        // private.
        UploadButtonVisibility = isPrivateConfig ? Visibility.Visible : Visibility.Collapsed;
    }

    #region Properties

    public string Folder { get; set; }

    public string FolderShort => ShortenFolder();

    public GTGenericConfigViewModel List { get; set; }

    public string Title { get; set; }

    public Visibility UploadButtonVisibility { get; set; }

    #endregion

    #region PrivateMethods

    /// <summary>
    /// Accepts only GTProjectOptionsInfo items that are not read-only; any other object yields
    /// false.
    /// </summary>
    private static bool FilterModel(object obj)
    {
        if (obj is not GTProjectOptionsInfo info)
        {
            return false;
        }
        
        return !info.IsReadOnly;
    }
    
    private string ShortenFolder()
    {
        var parentFolder = GTPathUtil.GetParentDirectory(Folder);

        if (parentFolder == null)
        {
            return Folder;
        }
        
        // A folder ending in PDM keeps one extra level. For example, if the parent of C:\A\B\PDM
        // is C:\A\B, the result is B\PDM rather than PDM.
        if (Folder.EndsWith("PDM"))
        {
            var newParentFolder = GTPathUtil.GetParentDirectory(parentFolder);
            if (newParentFolder != null)
            {
                parentFolder = newParentFolder;
            }
        }

        var shortenedFolder = Folder.Replace(parentFolder, "");

        // Drops the separator left behind once the parent part is removed.
        if (!shortenedFolder.StartsWith('\\'))
        {
            return shortenedFolder;
        }
        
        return shortenedFolder[1..shortenedFolder.Length];

    }

    #endregion
}
