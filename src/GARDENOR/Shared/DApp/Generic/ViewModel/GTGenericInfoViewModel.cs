/*
 * Abstract sortable view model holding a user's name, image path and group position, with loading
 * by id left to subclasses. A private helper looks for the user's picture file in a directory,
 * trying png, then jpg, then gif.
 */
using PostSharp.Patterns.Model;
using Shared;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.Util;
using System.IO;
using System.Xml.Serialization;

namespace GARDENOR.Shared.DApp.Generic.ViewModel
{
    [NotifyPropertyChanged]
    public abstract class GTGenericInfoViewModel : GTAppViewModel, IGTIsSortable
    {

        #region Attributes

        public abstract int SortPos { get; set; }

        public int GroupPos { get; set; }

        public string UserImage { get; set; }

        public string Username { get; set; }        

        #endregion

        public abstract void FetchData(long id);

        /// <summary>
        /// Returns the first existing file named userName plus .png, .jpg or .gif, checked in that
        /// order, or empty when dir is empty or no file matches; for example, if both ann.jpg and
        /// ann.gif exist, ann.jpg is returned.
        /// </summary>
        private static string SearchImage(string dir, string userName)
        {
            if (dir.IsEmpty())
            {
                return string.Empty;
            }

            if (File.Exists(GTFileUtil.PathCombine(dir, userName + ".png")))
            {
                return GTFileUtil.PathCombine(dir, userName + ".png");
            }

            if (File.Exists(GTFileUtil.PathCombine(dir, userName + ".jpg")))
            {
                return GTFileUtil.PathCombine(dir, userName + ".jpg");
            }

            if (File.Exists(GTFileUtil.PathCombine(dir, userName + ".gif")))
            {
                return GTFileUtil.PathCombine(dir, userName + ".gif");
            }

            return string.Empty;
        }

    }
}
