using App_SolidWorks.DApp.SolidWorks.Enums;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;
using PostSharp.Serialization;
using Shared.Enums.SUT;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Database.Model.Templates.System
{
    // Source document for this class https://docs.postsharp.net/latest/metaprogramming-concepts/aspects/instance-level-aspects#complete-sample
    //
    // This class shows an InstanceLevelAspect usage.
    //
    /// <summary>
    /// IGTSwSysEnv defines the GTSolidWorks Settings template class.
    /// </summary>
    [IntroduceInterface(typeof(IGTSwxSystemEnvs))]
    [PSerializable]
    public class GTSwxSystemEnvsAspect : InstanceLevelAspect, IGTSwxSystemEnvs
    {
        /// <summary>
        /// This property is optional. It indicates whether to copy active SolidWorks program settings to system and user settings. It defaults to Yes.
        /// In any case, system or user settings that do not exist in active SolidWorks program will not be copied on GetSolidWorksSettings process.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo CopySldReg { get; set; } = GTYesNo.Inherit;

        /// <summary>
        /// This property is optional. It indicates data that will be written to the ini file before it is copied to manager or clients. It defaults to an empty value.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string Data { get; set; } = string.Empty;

        /// <summary>
        /// This property is optional. It indicates the default FlexNet server borrowing time. It defaults to an empty value.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string DefaultLicBorrowDuration { get; set; } = string.Empty;

        /// <summary>
        /// This property is optional. It indicates whether to delete SolidWorks user config files in the user profile before processing user config files. It defaults to Yes.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo DelConfigCurrentUser { get; set; } = GTYesNo.Inherit;

        /// <summary>
        /// This property is optional. It indicates whether to block protected sections like Manager and StopBatches in ProtectedSections property during export. It defaults to No
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo EnableStopBatches { get; set; } = GTYesNo.Inherit;

        /// <summary>
        /// This property is optional. It indicates whether to filter out data to export that do not match language. It defaults to Yes.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo FilterLang { get; set; } = GTYesNo.Inherit;

        /// <summary>
        /// This property is optional. It indicates whether to get SolidWorks usedby. It defaults to No.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo GetUsedBy { get; set; } = GTYesNo.Inherit;


        /// <summary>
        /// This property is optional. It indicates system env Id default value.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [Key]
        public long Id { get; set; }

        /// <summary>
        /// This property is optional. It indicates the default value of installation directory folder. It defaults to an empty value and the folder is get by executing %SYSTEMROOT%\system32\cmd.exe /c assoc .sldprt.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string InstallDir { get; set; } = string.Empty;

        /// <summary>
        /// This property is optional. It indicates the default language of SolidWorks user interface. It defaults to System.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTSolidWorksLang Lang { get; set; }

        /// <summary>
        /// This property is optional. It indicates the maximum borrow duration in days allowed to FlexNet server. It defaults to 14 days.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public int? MaxLicBorrowDuration { get; set; } = 14;

        /// <summary>
        /// This property is optional. It indicates whether to show FlexNet list. It defaults to Yes.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo ShowLics { get; set; } = GTYesNo.Inherit;

        /// <summary>
        /// This property is optional. It indicates system envs.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        [NotMapped]
        public IGTStandardSystemEnvs? StandardSystemEnvs { get; set; }

        /// <summary>
        /// This property is optional. It indicates the value of SolidWorks program installation StartUpFolder. It defaults to an empty value and the folder is get by executing %SYSTEMROOT%\system32\cmd.exe /c ftype SldWorksApp.SldWorksApp.SolidWorks 
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string StartupFolder { get; set; } = string.Empty;

        /// <summary>
        /// This property is optional. It indicates whether to execute synchronously user config tasks before project folder start. It defaults to No. If it is set !StartProject param, this param is ignored.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public GTYesNo SyncBeforeProjectStart { get; set; } = GTYesNo.Inherit;

        /// <summary>
        /// This property is optional. It indicates the system environment Server/Client id.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public long SystemEnvId { get; set; }

        /// <summary>
        /// This property is optional. It indicates the secttimeout value used when FlexNet server is accessed. It defaults to undefined.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public int? TimeoutFlexNetServer { get; set; }

        /// <summary>
        /// This property is optional. It indicates the directory of SolidWorks user configuration files. The token %username% has to be there and it will be replaced by current windows username. The default value is %GARDENOR_ROOT_DIR%\\userdata\\%username%\\ where all user configuration files are kept.
        /// // User settings in %GARDENOR_ROOT_DIR%\\userdata\\ are handled in version 6.0.1.1 and up.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string UserConfigDir { get; set; } = string.Empty;

        /// <summary>
        /// This property is optional. It indicates sldreg file name for SolidWorks user config settings. It defaults to config_user.sldreg and it will be kept in user config folder keyed in UserConfigDir param
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(global::System.Attribute), OverrideAction = CustomAttributeOverrideAction.MergeReplaceProperty)]
        public string UserConfigSldreg { get; set; } = string.Empty;

        /// <summary>
        /// Resets every introduced member to its baseline value and returns this same instance, so
        /// the call can be chained. The baseline differs from the initializers: the GTYesNo
        /// properties start at Inherit, but here each is given a concrete Yes or No, so a template
        /// reset by this method no longer defers to an inherited value.
        /// </summary>
        public IGTSwxSystemEnvs SetToDefault()
        {
            // The fully qualified name refers to the same GTYesNo type that the using directive
            // imports, so the result is identical to the other GTYesNo assignments.
            this.CopySldReg = Shared.Enums.SUT.GTYesNo.Yes;
            this.Data = string.Empty;
            this.DefaultLicBorrowDuration = string.Empty;
            this.DelConfigCurrentUser = GTYesNo.Yes;
            this.EnableStopBatches = GTYesNo.No;
            this.FilterLang = GTYesNo.Yes;
            this.GetUsedBy = GTYesNo.No;
            // Id is the [Key] column. A reset template carries -1 instead of the CLR default 0, so
            // it can be told apart from a row that was never reset.
            this.Id = -1;
            this.InstallDir = string.Empty;
            // Lang has no initializer, so before a reset it holds the enum's zero value. The reset
            // sets System explicitly so the result does not depend on the enum's declaration
            // order.
            this.Lang = GTSolidWorksLang.System;
            // This matches the initializer, so the 14-day borrow limit holds whether the template
            // was freshly built or reset.
            this.MaxLicBorrowDuration = 14;
            this.ShowLics = GTYesNo.Yes;
            // StandardSystemEnvs is [NotMapped], so clearing it touches no database column. After
            // a reset, callers must expect null here.
            this.StandardSystemEnvs = null;
            this.StartupFolder = string.Empty;
            this.SyncBeforeProjectStart = GTYesNo.No;
            // Like Id, the system environment link is reset to -1 rather than left at 0, so a
            // reset template points at no real Server/Client entry.
            this.SystemEnvId = -1L;
            // The initializer leaves this null (undefined), but a reset sets it to 0. Code reading
            // it must treat null and 0 as separate states.
            this.TimeoutFlexNetServer = 0;
            this.UserConfigDir = @"%GARDENOR_ROOT_DIR%\userdata\%username%";
            // This is a bare file name with no folder. It is meant to be kept inside the folder
            // given by UserConfigDir, so the two values change together.
            this.UserConfigSldreg = "config_user.sldreg";

            return this;
        }
    }
}
