using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;
using Microsoft.WindowsAPICodePack.Dialogs;
using PostSharp.Extensibility;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using PostSharpNotifyPropertyChanged = PostSharp.Patterns.Model.NotifyPropertyChangedAttribute;

using Shared.Extensions;
using System;
using System.IO;
using System.Windows.Input;
using App_Inventor.DApp.Inventor.Enums;
using Shared.DB.Enums;

namespace Database.Model.Templates.System.Dto
{
    [PostSharpNotifyPropertyChanged(AttributeInheritance = MulticastInheritance.Strict, ExcludeExplicitProperties = true)]
    public class GTTblInvContentCenterLibDto : GTBindableBaseNoValidation, IGTInvLibDto, ICloneable
    {
        private string _libFile;
        private GTSimpleCommand _textBoxButtonCmdWithParameter;

        public GTTblInvContentCenterLibDto()
        {
        }

        /// <summary>
        /// The blank row of a library list (see GTInvLibEntryViewModel); the type is always ContentCenter.
        /// </summary>
        public GTTblInvContentCenterLibDto(string name, GTUsageType usageType, long usageId, GTInvLibType libType)
        {
            LibFile = name;
            UsageType = usageType;
            UsageId = usageId;
        }

        public string AttachName { get; set; }

        public string DisplayName => LibFile;

        public long Id { get; set; }

        public string LibFile
        {
            get => _libFile;
            set
            {
                // SetProperty returns false when the value is unchanged, so AttachName and
                // ServerName are only reset when a different file is set.
                if (!SetProperty(ref _libFile, value)) return;
                OnPropertyChanged();
                
                // For "C:\lib\Parts.ipt" the attach name becomes "Parts".
                AttachName = Path.GetFileNameWithoutExtension(value);
                ServerName = "localhost";

            }
        }

        public GTInvLibType LibType => GTInvLibType.ContentCenter;

        public long? OriginalId { get; set; }
        public bool ReadOnly { get; set; }

        public string ServerName { get; set; }

        public ICommand TextBoxButtonCmdWithParameter =>
            _textBoxButtonCmdWithParameter ?? (_textBoxButtonCmdWithParameter = new GTSimpleCommand
            {
                CanExecuteDelegate = _ => true,
                ExecuteDelegate = x =>
                {
                    if (x is not string param) return;

                    switch (param)
                    {
                        case "File":
                            ChangeLibFile();
                            break;
                    }
                }
            });

        public long UsageId { get; set; }
        public GTUsageType UsageType { get; set; }

        /// <summary>
        ///     Capsulate logic for selecting a new inventor file.
        /// </summary>
        private void ChangeLibFile()
        {
            GTMessenger.Send(new GTTextBoxCommandTriggered(this));
            var filePath = OpenFileDialog(LibFile.IsEmpty()
                ? GTAppUtil.GetDataFolder("inventor")
                : Path.GetDirectoryName(LibFile));
            if (filePath != null)
                LibFile = filePath;
        }

        /// <summary>
        ///     Logic to invoke the file explorer / open file dialog.
        /// </summary>
        private static string OpenFileDialog(string rootDir)
        {
            var openFileDialog = new CommonOpenFileDialog
            {
                InitialDirectory = rootDir,
                IsFolderPicker = false,
                Multiselect = false
            };
            // Returns null when the dialog is cancelled, so the caller leaves LibFile unchanged.
            return openFileDialog.ShowDialog() != CommonFileDialogResult.Ok ? null : openFileDialog.FileName;
        }

        public IGTInvLibDto Copy(long newId)
        {
            // The initializer runs in order, so the LibFile setter fills AttachName and ServerName
            // from the file, and the later ServerName and AttachName assignments then restore this
            // entry's values.
            var newDto = new GTTblInvContentCenterLibDto
            {
                UsageId = newId,
                LibFile = LibFile,
                ReadOnly = ReadOnly,
                UsageType = UsageType,
                ServerName = ServerName,
                AttachName = AttachName
            };

            // System-environment copies point back to the first entry: a copy of a copy keeps the earliest
            // OriginalId instead of taking the Id of the copy it came from.
            if (UsageType == GTUsageType.SysEnv)
                newDto.OriginalId = OriginalId ?? Id;

            return newDto;
        }

        public void ResetChangeableValues(IGTInvLibDto dto)
        {
            // Entries of another library type are ignored and left unchanged.
            if (dto is not GTTblInvContentCenterLibDto libDto) return;

            // LibFile is assigned first because its setter overwrites AttachName and sets
            // ServerName to "localhost" when the file changes; assigning it last would lose the
            // copied names.
            LibFile = libDto.LibFile;
            AttachName = libDto.AttachName;
            ReadOnly = libDto.ReadOnly;
            ServerName = libDto.ServerName;
        }

        public object Clone()
        {
            // The shallow copy shares the cached command, which still acts on the original entry.
            return MemberwiseClone();
        }
    }
}
