using Shared.Sync;
using Shared.ViewModel;
using System;
using System.Collections.Generic;

namespace GARDENOR.Shared.DApp.ViewModel
{
    public sealed partial class GTProjectOptionsInfo : GTBindableBaseNoValidation, IDisposable
    {
        private bool isReadOnly;
        private bool isHidden;
        public string[] Content { get; set; }
        public List<GARDENOR.Shared.DApp.Creo.App.GTPtcConfigOption> CproEntry { get; set; }
        public string CreoLicDisplayName { get; set; }
        public string DefaultList { get; set; }
        public string SelectionName { get; set; }
        /// <summary>
        /// The list reference cannot be replaced from outside, so callers add or clear entries in
        /// place, and it is never null unless set from inside this class.
        /// </summary>
        public List<string> MapkeyCollision { get; private set; } = new List<string>();
        public string LicString { get; set; }
        public string LicDisplayName { get; set; }
        public string FullName { get; set; }
        public string Folder { get; set; }
        /// <summary>
        /// Files and CproEntry start as null until assigned, unlike the error and default-value
        /// lists, which start empty but can still be set to null.
        /// </summary>
        public List<GTProjectOptionsInfo> Files { get; set; }
        public string FileName { get; set; }
        public GTFileInfo FileInfo { get; set; }
        public List<string> ErrorsValue { get; set; } = new List<string>();
        public List<string> ErrorsKey { get; set; } = new List<string>();
        public string ErrorList { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public List<string> DefaultValues { get; set; } = new List<string>();
        public bool HasCprodata { get; set; } = false;
    }
}
