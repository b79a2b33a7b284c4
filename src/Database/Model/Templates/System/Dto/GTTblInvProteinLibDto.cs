/*
 * Holds one protein library entry that can be bound to the UI: a library file path and the usage
 * (type and id) it belongs to. When its command is invoked with the parameter "Path", it announces
 * the trigger through the messenger, shows a single-file picker and stores the chosen file as
 * LibPath. Copy builds an entry for another usage id, and ResetChangeableValues takes back only
 * the path and the active flag.
 */
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Microsoft.WindowsAPICodePack.Dialogs;
using PostSharp.Patterns.Model;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;
using System;
using System.Windows.Input;

namespace Database.Model.Templates.System.Dto
{
    /// <summary>
    /// Change notifications for the properties come from the PostSharp aspect rather than being
    /// written by hand.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTTblInvProteinLibDto : Shared.ViewModel.GTBindableBaseNoValidation, IGTInvLibDto, ICloneable
    {
        #region Members

        /// <summary>
        /// Created on the first read of TextBoxButtonCmdWithParameter, so later reads return the
        /// same command instance.
        /// </summary>
        private GTSimpleCommand _textBoxButtonCmdWithParameter;

        #endregion Members

        public GTTblInvProteinLibDto()
        {
        }

        /// <summary>
        /// The blank row of a library list (see GTInvLibEntryViewModel).
        /// </summary>
        public GTTblInvProteinLibDto(string name, GTUsageType usageType, long usageId, GTInvLibType libType)
        {
            // The given name is stored as the path, and DisplayName shows it.
            LibPath = name;
            UsageType = usageType;
            UsageId = usageId;
            ProteinLibType = libType;
        }

        #region Properties

        #region Active

        public bool Active { get; set; }

        #endregion Active

        #region DisplayName
        
        public string DisplayName => LibPath;

        #endregion DisplayName

        #region Id

        public long Id { get; set; }

        #endregion Id

        #region LibPath

        public string LibPath { get; set; }

        #endregion LibPath

        #region LibType

        /// <summary>
        /// Exposes ProteinLibType under the name the shared library interface uses.
        /// </summary>
        public GTInvLibType LibType => ProteinLibType;

        #endregion LibType

        #region OriginalId

        public long? OriginalId { get; set; }

        #endregion OriginalId

        #region ProteinLibType

        public GTInvLibType ProteinLibType { get; set; }

        #endregion ProteinLibType

        #region TextBoxButtonCmdWithParameter
        
        /// <summary>
        /// CanExecute always returns true; a non-string parameter, or any string other than "Path",
        /// does nothing.
        /// </summary>
        public ICommand TextBoxButtonCmdWithParameter => _textBoxButtonCmdWithParameter ??= new GTSimpleCommand
        {
            CanExecuteDelegate = _ => true,
            ExecuteDelegate = x =>
            {
                if (x is not string param)
                {
                    return;
                }

                if (param == "Path")
                {
                    ChangePath();
                }
            }
        };

        #endregion TextBoxButtonCmdWithParameter

        #region UsageId

        public long UsageId { get; set; }

        #endregion UsageId

        #region UsageType

        public GTUsageType UsageType { get; set; }

        #endregion UsageType

        #endregion Properties

        #region Methods

        #region AbstractGTInvestorLibraryDto Members
        public IGTInvLibDto Copy(long newId)
        {
            // Id and Active are not copied and keep their defaults (0 and false); OriginalId stays
            // null unless the usage is SysEnv.
            var newObject = new GTTblInvProteinLibDto
            {
                UsageId = newId,
                UsageType = UsageType,
                LibPath = LibPath,
                ProteinLibType = ProteinLibType
            };

            if (UsageType == GTUsageType.SysEnv)
            {
                // For a system-environment usage the copy points back to the first record in the chain: a
                // copy of a copy keeps the existing OriginalId instead of taking the intermediate
                // Id.
                newObject.OriginalId = OriginalId ?? Id;
            }

            return newObject;
        }

        public void ResetChangeableValues(IGTInvLibDto dto)
        {
            // A DTO of another type is ignored. Ids, usage and library type stay unchanged.
            if (dto is not GTTblInvProteinLibDto newValues)
            {
                return;
            }

            LibPath = newValues.LibPath;
            Active = newValues.Active;
        }

        public object Clone()
        {
            // A shallow copy that keeps every field as it is, including Id and OriginalId, unlike
            // Copy.
            return MemberwiseClone();
        }
        #endregion AbstractGTInvestorLibraryDto Members

        #region ChangePath

        private void ChangePath()
        {
            // The message is sent before the dialog opens, so receivers are notified even if the
            // user then cancels.
            GTMessenger.Send(new GTTextBoxCommandTriggered(this));
            // An empty path starts the dialog in the "inventor" data folder; otherwise it starts
            // in the directory that holds the current file.
            var filePath = OpenFileDialog(LibPath.IsEmpty() ? GTAppUtil.GetDataFolder("inventor") : global::System.IO.Path.GetDirectoryName(LibPath));
            // Cancelling keeps the previous path.
            if (filePath is null)
            {
                return;
            }

            LibPath = filePath;
        }

        #endregion ChangePath

        #region CommandLogic

        #region OpenFileDialog

        private static string OpenFileDialog(string rootDir)
        {
            var dialog = new CommonOpenFileDialog
            {
                InitialDirectory = rootDir,
                IsFolderPicker = false,
                Multiselect = false
            };

            // Any result other than OK, such as closing the dialog, yields null; only one file can
            // be picked and folders cannot.
            if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
            {
                return null;
            }

            return dialog.FileName;
        }

        #endregion OpenFileDialog

        #endregion CommandLogic

        #endregion Methods
    }
}
