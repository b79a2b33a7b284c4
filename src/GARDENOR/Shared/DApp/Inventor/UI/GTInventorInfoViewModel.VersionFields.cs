/*
 * Adds three private fields to the partial GTInventorInfoViewModel: a GTInventorVersion and two
 * GTGenericConfigViewModel references that every part of the class can read and replace.
 */
using System.Security.Principal;
using System.Xml.Serialization;
using App_Inventor.DApp.Inventor.Enums;
using CreoApp.DApp.Creo;
using Creo_Version.DApp.Creo.Enums;
using GARDENOR.Interfaces;
using GARDENOR.Interfaces.DApp.GTFusion;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Windows;
using System.Windows.Threading;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Core.Enums.DApp.Inventor;
using GARDENOR.Shared.DApp.Generic.Enums;
using GARDENOR.Shared.DApp.Generic.Tools;
using GARDENOR.Shared.DApp.Inventor.Utils;
using GARDENOR.Core.DApp.Inventor.Tools;
using GARDENOR.Interfaces.DApp.GTPost;
using GARDENOR.Shared.DApp.Extensions;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DApp.Interfaces;
using GARDENOR.Shared.DApp.Tools;
using GARDENOR.ViewModel;
using LibGit2Sharp;
using PostSharp.Patterns.Contracts;
using System.Net.NetworkInformation;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    /// <summary>
    /// ViewModel for inventor application.
    /// </summary>
    public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
    {
        /// <summary>
        /// Has no initializer, so it holds the default value of GTInventorVersion until some member
        /// of the class assigns it, and readers must allow for that unset state.
        /// </summary>
        private GTInventorVersion invVersion;
        /// <summary>
        /// Has the same type as configDenary but is a separate field, and neither is readonly, so
        /// either can be replaced after construction without affecting the other.
        /// </summary>
        private GTGenericConfigViewModel configUndenary;
        private GTGenericConfigViewModel configDenary;
    }

}
