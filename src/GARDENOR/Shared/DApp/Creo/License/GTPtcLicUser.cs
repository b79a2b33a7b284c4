using System;
using Shared.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.Creo.License
{
    ///<summary>
    ///Class for managing Pro/E license users. 
    ///</summary>
    [Serializable]
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTPtcLicUser : GTBindableBaseNoValidation
    {
        public GTPtcLicUser(string name, string computer)
        {
            Name = name;
            Computer = computer;
        }

        ///<summary>
        /// Gets or sets the Alias.
        ///</summary>
        /// <value>The Alias.</value>
        public string Alias { get; set; }

        ///<summary>
        /// Gets or sets Computer name.
        ///</summary>
        /// <value>The Computer.</value>
        public string Computer { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>The Name.</value>
        public string Name { get; set; }
    }
}
