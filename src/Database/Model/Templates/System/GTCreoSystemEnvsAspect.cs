/*
 * Stores a flat set of settings inside a PostSharp instance-level aspect that adds the
 * IGTCreoSystemEnvs interface and its properties to a target class. Each property reads and writes
 * a private field of the aspect, so every target object gets its own copy of the settings.
 * SetToDefault overwrites most of those fields with fixed values, some built from the host
 * machine's name and DNS domain, and returns the same object. The nested Serializer carries every
 * backing field through PostSharp serialization by writing each one under a string key and reading
 * the same keys back into a fresh instance. To add a setting, touch the field, the property,
 * SetToDefault if it needs a reset value, and both serializer methods.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

using Entities.Model;
using PostSharp.Aspects;
using PostSharp.Patterns.Model;
using PostSharp.Serialization;

using M = Database.Model;

using Database.Model;
using PostSharp.Aspects.Advices;
using Shared.Enums.SUT;
using Api.Enums.SUT;
using CreoApp.Install.Enum;
using System.Net.NetworkInformation;

namespace Database.Model.Templates.System

{
    /// <summary>
    ///     <para>
    ///         <c>InstanceLevelAspect</c> for <see cref="M.Templates.System.GTCreoSystemEnvs" />.
    ///     </para>
    /// </summary>

    [PostSharp.Serialization.Serializer(typeof(GTCreoSystemEnvsAspect.Serializer)), IntroduceInterface(typeof(IGTCreoSystemEnvs))]
    public class GTCreoSystemEnvsAspect : InstanceLevelAspect, IGTCreoSystemEnvs
    {
        #region Members

        #region AdditionalFiles

        /// <summary>
        /// Starts as an empty string. SetToDefault never assigns it, so a reset keeps whatever
        /// value was stored last. The serializer writes and reads it under the key
        /// &lt;AdditionalFiles&gt;k__BackingField.
        /// </summary>
        private string additionalFiles = string.Empty;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string AdditionalFiles { get => this.additionalFiles; set => this.additionalFiles = value; }

        #endregion


        #region AdminPassword

        /// <summary>
        /// Nullable with no initializer, so it starts as null. SetToDefault assigns null again, so
        /// a new object and a reset object agree here.
        /// </summary>
        private string? adminPassword;

        /// <summary>
        /// With MemberOverrideAction.Ignore, a target that already declares AdminPassword keeps its
        /// own member and this one is not added. CopyCustomAttributes merges any attributes
        /// declared here onto the introduced member. The property is typed string, but the getter
        /// can return null because the field is nullable and SetToDefault assigns null.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string AdminPassword { get => this.adminPassword; set => this.adminPassword = value; }

        #endregion


        #region AdminPwdOrgId

        /// <summary>
        /// A plain long that starts at 0. SetToDefault leaves it untouched, so a reset keeps the
        /// stored value.
        /// </summary>
        private long adminPwdOrgId;

        /// <summary>
        /// NotMapped tells Entity Framework not to give this property a column. PostSharp
        /// serialization still carries the field under &lt;AdminPwdOrgId&gt;k__BackingField, so the
        /// value survives aspect serialization even though it is not stored in the database.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        [NotMapped]
        public long AdminPwdOrgId { get => this.adminPwdOrgId; set => this.adminPwdOrgId = value; }

        #endregion


        #region AdminUserName

        /// <summary>
        /// Nullable and uninitialised, so it starts as null. SetToDefault assigns null explicitly,
        /// so the property's string type does not mean a value is present.
        /// </summary>
        private string? adminUserName;

        /// <summary>
        /// Callers reading AdminUserName must handle null both on a new object and after
        /// SetToDefault. The getter passes the nullable field straight through.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string AdminUserName { get => this.adminUserName; set => this.adminUserName = value; }

        #endregion


        #region AltPath

        /// <summary>
        /// Starts as an empty string. SetToDefault writes string.Empty, which is the same value, so
        /// a reset leaves it unchanged in practice.
        /// </summary>
        private string altPath = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string AltPath { get => this.altPath; set => this.altPath = value; }

        #endregion


        #region AutoReg

        /// <summary>
        /// Starts at GTYesNo.Inherit, like most of the three-state flags here. SetToDefault
        /// replaces it with No, so a reset object differs from a newly built one.
        /// </summary>
        private GTYesNo autoReg = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo AutoReg { get => this.autoReg; set => this.autoReg = value; }


        #endregion


        #region AutoRen

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No, in the same step as AutoReg.
        /// </summary>
        private GTYesNo autoRen = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo AutoRen { get => this.autoRen; set => this.autoRen = value; }


        #endregion


        #region BrowserUrls

        /// <summary>
        /// Starts empty. SetToDefault writes string.Empty, so the initial value and the reset value
        /// match.
        /// </summary>
        private string browserUrls = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string BrowserUrls { get => this.browserUrls; set => this.browserUrls = value; }

        #endregion


        #region CalLicExtensions

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No, while the related GetLicExtensions is set
        /// to Yes.
        /// </summary>
        private GTYesNo calLicExtensions = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo CalLicExtensions { get => this.calLicExtensions; set => this.calLicExtensions = value; }

        #endregion


        #region CompressWs

        /// <summary>
        /// Starts at Inherit. SetToDefault turns it into an explicit No.
        /// </summary>
        private GTYesNo compressWs = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo CompressWs { get => this.compressWs; set => this.compressWs = value; }


        #endregion


        #region ConfigFileLocation

        /// <summary>
        /// Has no initializer, so it holds the enum's zero value until assigned. SetToDefault sets
        /// it to HomeFolder. The serializer reads it back as Api.Enums.SUT.GTConfigFileLocation.
        /// </summary>
        private GTConfigFileLocation configFileLocation;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTConfigFileLocation ConfigFileLocation { get => this.configFileLocation; set => this.configFileLocation = value; }

        #endregion


        #region ConfigInHome

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo configInHome = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo ConfigInHome { get => this.configInHome; set => this.configInHome = value; }

        #endregion


        #region CopyConfigPro

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes, like the other three copy flags that
        /// follow.
        /// </summary>
        private GTYesNo copyConfigPro = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo CopyConfigPro { get => this.copyConfigPro; set => this.copyConfigPro = value; }


        #endregion


        #region CopyConfigSup

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo copyConfigSup = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo CopyConfigSup { get => this.copyConfigSup; set => this.copyConfigSup = value; }


        #endregion


        #region CopyConfigUi

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo copyConfigUi = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo CopyConfigUi { get => this.copyConfigUi; set => this.copyConfigUi = value; }


        #endregion


        #region CopyConfVal

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes, while the paired DeleteConfVal is set to
        /// No.
        /// </summary>
        private GTYesNo copyConfVal = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo CopyConfVal { get => this.copyConfVal; set => this.copyConfVal = value; }

        #endregion


        #region CredentialsEol

        /// <summary>
        /// A nullable DateTime that starts as null. SetToDefault assigns null again. The serializer
        /// reads it back as DateTime?, so an absent value round-trips as null, not as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? credentialsEol;

        /// <summary>
        /// Has no inheritdoc, unlike most neighbours, but takes the same IntroduceMember and
        /// CopyCustomAttributes treatment. A target that already defines CredentialsEol keeps its
        /// own member.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public DateTime? CredentialsEol { get => this.credentialsEol; set => this.credentialsEol = value; }

        #endregion


        #region CreoAgentHome

        /// <summary>
        /// Starts empty. SetToDefault stores a path template containing percent-delimited
        /// environment-variable tokens. Nothing here expands them, so the field holds the literal
        /// text with the % markers.
        /// </summary>
        private string creoAgentHome = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string CreoAgentHome { get => this.creoAgentHome; set => this.creoAgentHome = value; }

        #endregion


        #region Data

        /// <summary>
        /// Declared nullable but initialised to an empty string, and exposed through a non-nullable
        /// string property. SetToDefault writes string.Empty. Deserialization uses
        /// GetValue&lt;string?&gt;, which is the same runtime type as string.
        /// </summary>
        private string? data = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string Data { get => this.data; set => this.data = value; }

        #endregion


        #region DefaultLicBorrowDuration

        /// <summary>
        /// A nullable int that starts as null. SetToDefault sets it to 10, while
        /// MaxLicBorrowDuration becomes 14. The setter accepts any int or null without checking it.
        /// </summary>
        private int? defaultLicBorrowDuration;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public int? DefaultLicBorrowDuration { get => this.defaultLicBorrowDuration; set => this.defaultLicBorrowDuration = value; }

        #endregion


        #region DelConfigProInAltPath

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes, as it does for all four DelConfigPro
        /// flags.
        /// </summary>
        private GTYesNo delConfigProInAltPath = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigProInAltPath { get => this.delConfigProInAltPath; set => this.delConfigProInAltPath = value; }


        #endregion


        #region DelConfigProInHome

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo delConfigProInHome = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigProInHome { get => this.delConfigProInHome; set => this.delConfigProInHome = value; }


        #endregion


        #region DelConfigProInStart

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo delConfigProInStart = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigProInStart { get => this.delConfigProInStart; set => this.delConfigProInStart = value; }


        #endregion


        #region DelConfigProInText

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo delConfigProInText = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigProInText { get => this.delConfigProInText; set => this.delConfigProInText = value; }

        #endregion


        #region DelConfigSupInAltPath

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes, as it does for DelConfigSupInText.
        /// </summary>
        private GTYesNo delConfigSupInAltPath = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigSupInAltPath { get => this.delConfigSupInAltPath; set => this.delConfigSupInAltPath = value; }


        #endregion


        #region DelConfigSupInText

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo delConfigSupInText = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigSupInText { get => this.delConfigSupInText; set => this.delConfigSupInText = value; }

        #endregion


        #region DelConfigUiInAltPath

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes. Of the four DelConfigUi flags, only this
        /// one and DelConfigUiInText reset to Yes.
        /// </summary>
        private GTYesNo delConfigUiInAltPath = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigUiInAltPath { get => this.delConfigUiInAltPath; set => this.delConfigUiInAltPath = value; }


        #endregion


        #region DelConfigUiInHome

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No, unlike DelConfigProInHome, which it sets
        /// to Yes.
        /// </summary>
        private GTYesNo delConfigUiInHome = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigUiInHome { get => this.delConfigUiInHome; set => this.delConfigUiInHome = value; }


        #endregion


        #region DelConfigUiInStart

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No, unlike DelConfigProInStart, which resets
        /// to Yes.
        /// </summary>
        private GTYesNo delConfigUiInStart = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigUiInStart { get => this.delConfigUiInStart; set => this.delConfigUiInStart = value; }


        #endregion


        #region DelConfigUiInText

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo delConfigUiInText = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelConfigUiInText { get => this.delConfigUiInText; set => this.delConfigUiInText = value; }

        #endregion


        #region DeleteConfVal

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo deleteConfVal = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DeleteConfVal { get => this.deleteConfVal; set => this.deleteConfVal = value; }

        #endregion


        #region DelMapkeysProInAltPath

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes, as it does for all three DelMapkeysPro
        /// flags.
        /// </summary>
        private GTYesNo delMapkeysProInAltPath = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelMapkeysProInAltPath { get => this.delMapkeysProInAltPath; set => this.delMapkeysProInAltPath = value; }


        #endregion


        #region DelMapkeysProInHome

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo delMapkeysProInHome = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelMapkeysProInHome { get => this.delMapkeysProInHome; set => this.delMapkeysProInHome = value; }


        #endregion


        #region DelMapkeysProInText

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo delMapkeysProInText = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DelMapkeysProInText { get => this.delMapkeysProInText; set => this.delMapkeysProInText = value; }

        #endregion


        #region DisplayCreoSel

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo displayCreoSel = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DisplayCreoSel { get => this.displayCreoSel; set => this.displayCreoSel = value; }


        #endregion


        #region DisplayInvalidProjects

        /// <summary>
        /// Uses GTDisplayProjects instead of GTYesNo, though it also starts at an Inherit member.
        /// SetToDefault sets it to GTDisplayProjects.Yes. Deserialization must read it with that
        /// enum type, not GTYesNo.
        /// </summary>
        private GTDisplayProjects displayInvalidProjects = GTDisplayProjects.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTDisplayProjects DisplayInvalidProjects { get => this.displayInvalidProjects; set => this.displayInvalidProjects = value; }

        #endregion


        #region DisplayLangSel

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo displayLangSel = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DisplayLangSel { get => this.displayLangSel; set => this.displayLangSel = value; }


        #endregion


        #region DoTaskKills

        /// <summary>
        /// Starts at Inherit. SetToDefault does not assign it, so a reset keeps the stored value.
        /// </summary>
        private GTYesNo doTaskKills = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DoTaskKills { get => this.doTaskKills; set => this.doTaskKills = value; }

        #endregion


        #region DupGroup

        /// <summary>
        /// Starts at Inherit. SetToDefault assigns Yes twice in the same run, so the result is
        /// simply Yes.
        /// </summary>
        private GTYesNo dupGroup = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo DupGroup { get => this.dupGroup; set => this.dupGroup = value; }


        #endregion


        #region EnableStopBatches

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo enableStopBatches = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo EnableStopBatches { get => this.enableStopBatches; set => this.enableStopBatches = value; }


        #endregion


        #region EnableWfKeys

        /// <summary>
        /// Starts at Inherit. SetToDefault never touches it, so a reset keeps the stored value.
        /// </summary>
        private GTYesNo enableWfKeys = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo EnableWfKeys { get => this.enableWfKeys; set => this.enableWfKeys = value; }

        #endregion


        #region ExtractMapkeysPro

        /// <summary>
        /// Typed as GTExtractMapkeysPro, which has its own Inherit member. SetToDefault picks
        /// GTExtractMapkeysPro.Yes. The serializer reads it back with the Api.Enums.SUT type.
        /// </summary>
        private GTExtractMapkeysPro extractMapkeysPro = GTExtractMapkeysPro.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTExtractMapkeysPro ExtractMapkeysPro { get => this.extractMapkeysPro; set => this.extractMapkeysPro = value; }

        #endregion


        #region ExtractMapkeysSup

        /// <summary>
        /// A plain GTYesNo, unlike its Pro counterpart above. It starts at Inherit and resets to
        /// Yes.
        /// </summary>
        private GTYesNo extractMapkeysSup = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo ExtractMapkeysSup { get => this.extractMapkeysSup; set => this.extractMapkeysSup = value; }


        #endregion


        #region FilterCreoLang

        /// <summary>
        /// Starts at Inherit. SetToDefault assigns Inherit explicitly, so this is the one flag
        /// whose reset value equals its initial value.
        /// </summary>
        private GTYesNo filterCreoLang = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo FilterCreoLang { get => this.filterCreoLang; set => this.filterCreoLang = value; }


        #endregion


        #region FreeDiskSpace

        /// <summary>
        /// Kept as a string, not a number, and starts empty. SetToDefault never assigns it, so a
        /// reset keeps the stored text.
        /// </summary>
        private string freeDiskSpace = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string FreeDiskSpace { get => this.freeDiskSpace; set => this.freeDiskSpace = value; }

        #endregion


        #region GetLicExtensions

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo getLicExtensions = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo GetLicExtensions { get => this.getLicExtensions; set => this.getLicExtensions = value; }


        #endregion


        #region GetUsedBy

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo getUsedBy = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo GetUsedBy { get => this.getUsedBy; set => this.getUsedBy = value; }


        #endregion


        #region GtfcAdmin

        /// <summary>
        /// Starts at Inherit. Its property is declared after the nested Id region, but SetToDefault
        /// reaches it through that property and resets it to No.
        /// </summary>
        private GTYesNo gtfcAdmin = GTYesNo.Inherit;


        #region Id

        /// <summary>
        /// The key value, a long that starts at 0. SetToDefault never changes it, so resetting
        /// settings does not disturb the row identity. The serializer stores it under
        /// &lt;Id&gt;k__BackingField.
        /// </summary>
        private long id;

        /// <summary>
        /// Key marks Id as the Entity Framework primary key. CopyCustomAttributes merges that
        /// attribute onto the property introduced on the target, so the key mapping ends up on the
        /// target type.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        [Key]
        public long Id { get => id; set => id = value; }

        #endregion


        /// <summary>
        /// Unlike its neighbours, this property carries no IntroduceMember, CopyCustomAttributes or
        /// inheritdoc attribute. SetToDefault still writes it through this property, and the
        /// serializer handles its field like every other one.
        /// </summary>
        public GTYesNo GtfcAdmin { get => gtfcAdmin; set => gtfcAdmin = value; }

        #endregion


        #region InstallDiagnosticTools

        /// <summary>
        /// Starts at Inherit. SetToDefault leaves it unchanged, as it does with InstallHelp and
        /// InstallThumbnailViewer.
        /// </summary>
        private GTYesNo installDiagnosticTools = GTYesNo.Inherit;


        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo InstallDiagnosticTools { get => this.installDiagnosticTools; set => this.installDiagnosticTools = value; }


        #endregion


        #region InstallExecutionPath

        /// <summary>
        /// Starts as string.Empty. SetToDefault never assigns it.
        /// </summary>
        private string installExecutionPath = string.Empty;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string InstallExecutionPath { get => this.installExecutionPath; set => this.installExecutionPath = value; }

        #endregion


        #region InstallHelp

        /// <summary>
        /// Starts at Inherit. SetToDefault leaves it unchanged.
        /// </summary>
        private GTYesNo installHelp = GTYesNo.Inherit;


        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo InstallHelp { get => this.installHelp; set => this.installHelp = value; }


        #endregion


        #region InstallMethod

        /// <summary>
        /// Has no initializer, so it holds the enum's zero value. SetToDefault never assigns it.
        /// The serializer reads it back as GTCreoInstallMethod, brought in by the
        /// CreoApp.Install.Enum using directive.
        /// </summary>
        private GTCreoInstallMethod installMethod;


        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTCreoInstallMethod InstallMethod { get => this.installMethod; set => this.installMethod = value; }


        #endregion


        #region InstallTargetFolder

        /// <summary>
        /// Nullable, but initialised to string.Empty. SetToDefault sets it to null, so a new object
        /// reports an empty string while a reset object reports null.
        /// </summary>
        private string? installTargetFolder = string.Empty;

        /// <summary>
        /// Typed string, but can return null after SetToDefault. Code that joins paths with this
        /// value must handle both the empty and the null case.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string InstallTargetFolder { get => this.installTargetFolder; set => this.installTargetFolder = value; }

        #endregion


        #region InstallThumbnailViewer

        /// <summary>
        /// Starts at Inherit. SetToDefault does not assign it.
        /// </summary>
        private GTYesNo installThumbnailViewer = GTYesNo.Inherit;


        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo InstallThumbnailViewer { get => this.installThumbnailViewer; set => this.installThumbnailViewer = value; }


        #endregion


        #region InstallType

        /// <summary>
        /// Starts at the enum's zero value. SetToDefault never assigns it. It is read back as
        /// GTCreoInstallType.
        /// </summary>
        private GTCreoInstallType installType;


        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTCreoInstallType InstallType { get => this.installType; set => this.installType = value; }


        #endregion


        #region Lang

        /// <summary>
        /// Starts at the enum's zero value. SetToDefault sets it to GTCreoLangId.System.
        /// </summary>
        private GTCreoLangId lang;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTCreoLangId Lang { get => this.lang; set => this.lang = value; }

        #endregion


        #region MaxHttpUpload

        /// <summary>
        /// Starts at 4, and SetToDefault also writes 4, so a reset does not change it. The nullable
        /// type still allows null through the setter.
        /// </summary>
        private int? maxHttpUpload = 4;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public int? MaxHttpUpload { get => this.maxHttpUpload; set => this.maxHttpUpload = value; }

        #endregion


        #region MaxLicBorrowDuration

        /// <summary>
        /// Starts as null. SetToDefault sets it to 14, against a DefaultLicBorrowDuration of 10.
        /// </summary>
        private int? maxLicBorrowDuration;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public int? MaxLicBorrowDuration { get => this.maxLicBorrowDuration; set => this.maxLicBorrowDuration = value; }

        #endregion


        #region McConfig

        /// <summary>
        /// Starts empty and resets to string.Empty. The serializer uses the key
        /// &lt;Mc&gt;k__BackingField, not one built from the full property name. Both serializer
        /// methods use that same key, so they must stay in step if either is renamed.
        /// </summary>
        private string mcConfig = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string McConfig { get => this.mcConfig; set => this.mcConfig = value; }


        #endregion


        #region OnlyProjectKey

        /// <summary>
        /// Starts at Inherit. SetToDefault assigns Yes and later No, so after a reset it holds No.
        /// </summary>
        private GTYesNo onlyProjectKey = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo OnlyProjectKey { get => this.onlyProjectKey; set => this.onlyProjectKey = value; }


        #endregion


        #region OptimizeActivex

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo optimizeActivex = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo OptimizeActivex { get => this.optimizeActivex; set => this.optimizeActivex = value; }


        #endregion


        #region PlotConfigDir

        /// <summary>
        /// Starts empty. SetToDefault stores a template made of a percent-delimited token followed
        /// by \plot. The token is kept unexpanded.
        /// </summary>
        private string plotConfigDir = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string PlotConfigDir { get => this.plotConfigDir; set => this.plotConfigDir = value; }

        #endregion


        #region PlotFileDir

        /// <summary>
        /// Starts empty. SetToDefault sets it to the literal %TEMP% token, not to a resolved temp
        /// path.
        /// </summary>
        private string plotFileDir = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string PlotFileDir { get => this.plotFileDir; set => this.plotFileDir = value; }

        #endregion


        #region ProeDir

        /// <summary>
        /// Starts empty and resets to string.Empty.
        /// </summary>
        private string proeDir = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string ProeDir { get => this.proeDir; set => this.proeDir = value; }

        #endregion


        #region ProeStdKey

        /// <summary>
        /// Starts empty and resets to string.Empty.
        /// </summary>
        private string proeStdKey = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string ProeStdKey { get => this.proeStdKey; set => this.proeStdKey = value; }

        #endregion


        #region ProeUserDir

        /// <summary>
        /// Starts empty and resets to string.Empty.
        /// </summary>
        private string proeUserDir = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string ProeUserDir { get => this.proeUserDir; set => this.proeUserDir = value; }

        #endregion


        #region ProWtThreads

        /// <summary>
        /// Starts at 4. SetToDefault never assigns it, so a reset keeps the current value, not 4.
        /// </summary>
        private int? proWtThreads = 4;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public int? ProWtThreads { get => this.proWtThreads; set => this.proWtThreads = value; }

        #endregion


        #region PTCDefaultLicServer

        /// <summary>
        /// A nullable int that starts as null. SetToDefault does not assign it.
        /// </summary>
        private int? ptcDefaultLicServer;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public int? PTCDefaultLicServer { get => this.ptcDefaultLicServer; set => this.ptcDefaultLicServer = value; }

        #endregion


        #region PtcWfCache

        /// <summary>
        /// Starts empty. SetToDefault sets a template that begins with a token naming another
        /// environment variable and appends \Cache. The text is stored as is, with no expansion.
        /// </summary>
        private string ptcWfCache = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string PtcWfCache { get => this.ptcWfCache; set => this.ptcWfCache = value; }

        #endregion


        #region PtcWfRoot

        /// <summary>
        /// Starts empty. SetToDefault gives it the same template string it gives CreoAgentHome.
        /// </summary>
        private string ptcWfRoot = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string PtcWfRoot { get => this.ptcWfRoot; set => this.ptcWfRoot = value; }

        #endregion


        #region SetupFolder

        /// <summary>
        /// Starts as string.Empty. SetToDefault never assigns it.
        /// </summary>
        private string setupFolder = string.Empty;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string SetupFolder { get => this.setupFolder; set => this.setupFolder = value; }

        #endregion


        #region ShowLics

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to Yes.
        /// </summary>
        private GTYesNo showLics = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo ShowLics { get => this.showLics; set => this.showLics = value; }


        #endregion


        #region ShowNewVersionNotification

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo showNewVersionNotification = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo ShowNewVersionNotification { get => this.showNewVersionNotification; set => this.showNewVersionNotification = value; }

        #endregion


        #region StandardSystemEnvs

        /// <summary>
        /// A reference to another settings object that starts as null. SetToDefault does not clear
        /// or replace it. The serializer writes the referenced object itself, so whatever it points
        /// to goes through the same serialization.
        /// </summary>
        private IGTStandardSystemEnvs? standardSystemEnvs;

        /// <summary>
        /// NotMapped keeps Entity Framework from treating this interface-typed property as a mapped
        /// column or navigation. PostSharp serialization still carries the field.
        /// </summary>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        [NotMapped]
        public IGTStandardSystemEnvs StandardSystemEnvs { get => this.standardSystemEnvs; set => this.standardSystemEnvs = value; }

        #endregion


        #region StopWssize

        /// <summary>
        /// Starts at 4, but SetToDefault sets it to 0. A new object and a reset object therefore
        /// differ here.
        /// </summary>
        private int? stopWssize = 4;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public int? StopWssize { get => this.stopWssize; set => this.stopWssize = value; }

        #endregion


        #region SyncBeforeProjectStart

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo syncBeforeProjectStart = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo SyncBeforeProjectStart { get => this.syncBeforeProjectStart; set => this.syncBeforeProjectStart = value; }


        #endregion


        #region SyncOnDisconnect

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo syncOnDisconnect = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo SyncOnDisconnect { get => this.syncOnDisconnect; set => this.syncOnDisconnect = value; }


        #endregion


        #region SyncProeKeys

        /// <summary>
        /// Uses GTPsfSyncType and starts at its Inherit member. SetToDefault never assigns it.
        /// </summary>
        private GTPsfSyncType syncProeKeys = GTPsfSyncType.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTPsfSyncType SyncProeKeys { get => this.syncProeKeys; set => this.syncProeKeys = value; }


        #endregion


        #region SystemEnvId

        /// <summary>
        /// A long that starts at 0. SetToDefault sets it to -1, so the two states can be told
        /// apart.
        /// </summary>
        private long systemEnvId;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public long SystemEnvId { get => systemEnvId; set => systemEnvId = value; }

        #endregion


        #region TimeoutFlexServer

        /// <summary>
        /// A nullable int that starts as null. SetToDefault sets it to 0, so after a reset the
        /// value is present rather than null.
        /// </summary>
        private int? timeoutFlexServer;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public int? TimeoutFlexServer { get => this.timeoutFlexServer; set => this.timeoutFlexServer = value; }

        #endregion


        #region TrailDir

        /// <summary>
        /// Starts empty. SetToDefault stores %TEMP% followed by a subfolder, still unexpanded.
        /// </summary>
        private string trailDir = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string TrailDir { get => this.trailDir; set => this.trailDir = value; }

        #endregion


        #region UiFileLocation

        /// <summary>
        /// Starts at the enum's zero value. SetToDefault sets it to GTUiFileLocation.AppData.
        /// </summary>
        private GTUiFileLocation uiFileLocation;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTUiFileLocation UiFileLocation { get => this.uiFileLocation; set => this.uiFileLocation = value; }

        #endregion


        #region UseAltPath

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No in the same step that empties AltPath.
        /// </summary>
        private GTYesNo useAltPath = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo UseAltPath { get => this.useAltPath; set => this.useAltPath = value; }

        #endregion


        #region UsePdm

        /// <summary>
        /// Uses GTTbxSearchMode and starts at its Inherit member. SetToDefault sets it to
        /// GTTbxSearchMode.No.
        /// </summary>
        private GTTbxSearchMode usePdm = GTTbxSearchMode.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTTbxSearchMode UsePdm { get => this.usePdm; set => this.usePdm = value; }

        #endregion


        #region UserConfigDir

        /// <summary>
        /// Starts empty. SetToDefault stores a template that ends in a per-user %username% segment,
        /// kept unexpanded.
        /// </summary>
        private string userConfigDir = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string UserConfigDir { get => this.userConfigDir; set => this.userConfigDir = value; }

        #endregion


        #region UserConfigPro

        /// <summary>
        /// Starts empty. SetToDefault sets it to a bare file name with no directory part.
        /// </summary>
        private string userConfigPro = "";
        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string UserConfigPro { get => this.userConfigPro; set => this.userConfigPro = value; }

        #endregion


        #region UserConfigUi

        /// <summary>
        /// Starts empty. SetToDefault sets it to a bare file name, the UI counterpart of
        /// UserConfigPro.
        /// </summary>
        private string userConfigUi = "";
        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string UserConfigUi { get => this.userConfigUi; set => this.userConfigUi = value; }

        #endregion


        #region WcContext

        /// <summary>
        /// Starts empty. SetToDefault sets it to the text "Standard".
        /// </summary>
        private string wcContext = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string WcContext { get => this.wcContext; set => this.wcContext = value; }

        #endregion


        #region WcContextType

        /// <summary>
        /// Starts at the enum's zero value. SetToDefault sets it to GTSutWcContextType.Produkt.
        /// </summary>
        private GTSutWcContextType wcContextType;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTSutWcContextType WcContextType { get => this.wcContextType; set => this.wcContextType = value; }

        #endregion


        #region WcSetOnline

        /// <summary>
        /// Starts at Inherit. SetToDefault sets it to No.
        /// </summary>
        private GTYesNo wcSetOnline = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo WcSetOnline { get => this.wcSetOnline; set => this.wcSetOnline = value; }


        #endregion


        #region WcSrvName

        /// <summary>
        /// Starts empty. SetToDefault fills it from Environment.MachineName at the moment of the
        /// call, so the reset value depends on the machine that runs it.
        /// </summary>
        private string wcSrvName = "";
        /// <inheritdoc/>

        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string WcSrvName { get => this.wcSrvName; set => this.wcSrvName = value; }

        #endregion


        #region WcSrvUrl

        /// <summary>
        /// Starts empty. SetToDefault builds it from GetFqdn, so like WcSrvName it reflects the
        /// host running the reset.
        /// </summary>
        private string wcSrvUrl = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string WcSrvUrl { get => this.wcSrvUrl; set => this.wcSrvUrl = value; }

        #endregion


        #region WcWs

        /// <summary>
        /// Starts empty. SetToDefault sets it to "Standard", the same text as WcContext.
        /// </summary>
        private string wcWs = "";
        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string WcWs { get => this.wcWs; set => this.wcWs = value; }

        #endregion


        #region WriteFireWallEntries

        /// <summary>
        /// Starts at Inherit. SetToDefault never assigns it.
        /// </summary>
        private GTYesNo writeFireWallEntries = GTYesNo.Inherit;

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public GTYesNo WriteFireWallEntries { get => this.writeFireWallEntries; set => this.writeFireWallEntries = value; }


        #endregion


        #region XmlFiles

        /// <summary>
        /// Starts empty. SetToDefault never assigns it.
        /// </summary>
        private string xmlFiles = "";

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore), CopyCustomAttributes(typeof(Attribute), OverrideAction = CustomAttributeOverrideAction.MergeAddProperty)]
        public string XmlFiles { get => this.xmlFiles; set => this.xmlFiles = value; }

        #endregion
        #endregion

        #region Methods

        /// <inheritdoc/>
        [IntroduceMember(OverrideAction = MemberOverrideAction.Ignore)]
        public IGTCreoSystemEnvs SetToDefault()
        {
            // Assigns fixed values one by one through the public setters and returns this
            // instance, so a call can be chained and used as IGTCreoSystemEnvs. Not every setting
            // is reset. Id, AdminPwdOrgId, AdditionalFiles, FreeDiskSpace, InstallExecutionPath,
            // SetupFolder, XmlFiles, ProWtThreads, PTCDefaultLicServer, StandardSystemEnvs,
            // SyncProeKeys, InstallMethod, InstallType and six GTYesNo flags keep their current
            // values. Some results depend on the host, because WcSrvName and WcSrvUrl are read
            // from the machine during the call.
            this.AltPath = string.Empty;
            // Resets the alternate-path switch to No right after emptying AltPath, so the two
            // agree after a reset.
            this.UseAltPath = GTYesNo.No;
            this.AutoReg = GTYesNo.No;
            this.AutoRen = GTYesNo.No;
            this.BrowserUrls = string.Empty;
            this.CalLicExtensions = GTYesNo.No;
            this.CompressWs = GTYesNo.No;
            // Chooses an explicit location, not the enum's zero value that a new object holds.
            this.ConfigFileLocation = GTConfigFileLocation.HomeFolder;
            this.ConfigInHome = GTYesNo.No;
            this.CopyConfigPro = GTYesNo.Yes;
            this.CopyConfigSup = GTYesNo.Yes;
            this.CopyConfigUi = GTYesNo.Yes;
            this.CopyConfVal = GTYesNo.Yes;
            this.ExtractMapkeysPro = GTExtractMapkeysPro.Yes;
            this.ExtractMapkeysSup = GTYesNo.Yes;
            // The string keeps its percent-delimited tokens verbatim. C# does not expand
            // environment variables in literals, so any expansion must happen wherever the value
            // is consumed.
            this.CreoAgentHome = "%APPDATA%\\PTC\\ProENGINEER\\%GARDENOR_PROERELEASE%";
            // Sets the default to 10. Together with the maximum of 14 set below, the reset pair
            // keeps the default under the maximum.
            this.DefaultLicBorrowDuration = 10;
            this.DelConfigProInAltPath = GTYesNo.Yes;
            this.DelConfigProInHome = GTYesNo.Yes;
            this.DelConfigProInStart = GTYesNo.Yes;
            this.DelConfigProInText = GTYesNo.Yes;
            this.DelConfigSupInAltPath = GTYesNo.Yes;
            this.DelConfigSupInText = GTYesNo.Yes;
            this.DelConfigUiInAltPath = GTYesNo.Yes;
            // DelConfigUiInHome and DelConfigUiInStart reset to No, while the matching Pro flags
            // reset to Yes.
            this.DelConfigUiInHome = GTYesNo.No;
            this.DelConfigUiInStart = GTYesNo.No;
            this.DelConfigUiInText = GTYesNo.Yes;
            this.DeleteConfVal = GTYesNo.No;
            this.DelMapkeysProInAltPath = GTYesNo.Yes;
            this.DelMapkeysProInHome = GTYesNo.Yes;
            this.DelMapkeysProInText = GTYesNo.Yes;
            this.DisplayCreoSel = GTYesNo.No;
            // Uses GTDisplayProjects.Yes, not a GTYesNo value, because this property has its own
            // enum type.
            this.DisplayInvalidProjects = GTDisplayProjects.Yes;
            this.DisplayLangSel = GTYesNo.No;
            // Sets DupGroup to Yes. A second assignment further down writes the same value again.
            this.DupGroup = GTYesNo.Yes;
            this.EnableStopBatches = GTYesNo.No;
            this.GetLicExtensions = GTYesNo.Yes;
            this.GetUsedBy = GTYesNo.No;
            // Gives SystemEnvId -1 instead of leaving the initial 0, so a reset object is
            // distinguishable from a new one.
            this.SystemEnvId = -1;
            this.Lang = GTCreoLangId.System;
            // Writes through the GtfcAdmin property, which has no aspect attributes, and ends at
            // No.
            this.GtfcAdmin = GTYesNo.No;
            // Writes 4, the same value as the field initializer, so this step changes nothing on a
            // new object.
            this.MaxHttpUpload = 4;
            this.MaxLicBorrowDuration = 14;
            this.OptimizeActivex = GTYesNo.No;
            // This Yes does not last. OnlyProjectKey is assigned again further down, and that
            // later No is what the method leaves.
            this.OnlyProjectKey = GTYesNo.Yes;
            this.PlotConfigDir = "%GARDENOR_CONFIGURATION_DIR%\\plot";
            this.PlotFileDir = "%TEMP%";
            this.ProeDir = string.Empty;
            this.ProeStdKey = string.Empty;
            this.ProeUserDir = string.Empty;
            // The cache path is stored as a template that begins with another environment-variable
            // token, not as a path derived from PtcWfRoot.
            this.PtcWfCache = "%PTC_WF_ROOT%\\Cache";
            // The same template text as CreoAgentHome above.
            this.PtcWfRoot = "%APPDATA%\\PTC\\ProENGINEER\\%GARDENOR_PROERELEASE%";
            this.ShowLics = GTYesNo.Yes;
            this.Data = string.Empty;
            // DupGroup already holds Yes from the earlier assignment, so this line leaves it
            // unchanged.
            this.DupGroup = GTYesNo.Yes;
            this.McConfig = string.Empty;
            // The last write to OnlyProjectKey in this method, so after SetToDefault it is No.
            this.OnlyProjectKey = GTYesNo.No;
            // Resets to 0, which differs from the initializer value of 4.
            this.StopWssize = 0;
            this.WcContext = "Standard";
            this.WcContextType = GTSutWcContextType.Produkt;
            this.WcSetOnline = GTYesNo.No;
            // Uses the local machine name, read at call time, not a stored constant.
            this.WcSrvName = Environment.MachineName;
            this.WcSrvUrl = @"https://" + GetFqdn() + @"/Windchill";
            this.WcWs = "Standard";
            this.SyncBeforeProjectStart = GTYesNo.No;
            this.SyncOnDisconnect = GTYesNo.No;
            this.UsePdm = GTTbxSearchMode.No;
            this.TrailDir = @"%TEMP%\Proe";
            this.UiFileLocation = GTUiFileLocation.AppData;
            this.UserConfigDir = @"%GARDENOR_ROOT_DIR%\userdata\%username%";
            this.UserConfigPro = "config_user.pro";
            this.UserConfigUi = "config_user.ui";
            // The only flag that SetToDefault sets back to Inherit instead of Yes or No.
            this.FilterCreoLang = GTYesNo.Inherit;
            // Turns the initial null into 0, so after a reset the timeout is present with value
            // zero.
            this.TimeoutFlexServer = 0;
            this.ShowNewVersionNotification = GTYesNo.No;

            // Sets these four values to null. From here on the string-typed properties
            // InstallTargetFolder, AdminPassword and AdminUserName return null, and CredentialsEol
            // has no value.
            this.InstallTargetFolder = null;
            this.AdminPassword = null;
            this.AdminUserName = null;
            this.CredentialsEol = null;

            // Returns the same instance, not a copy, so the caller's reference already holds the
            // new values.
            return this;
        }

        /// <summary>
        /// Builds the host's fully qualified name as host name, a dot, then DNS domain. For host
        /// pc1 and domain example.lan the result is pc1.example.lan. When the machine has no DNS
        /// domain, DomainName is empty and the result is pc1 followed by a trailing dot. It is
        /// static and reads the live network configuration on each call.
        /// </summary>
        private static string GetFqdn()
        {
            // Returns the network configuration of the local computer, so the name comes from the
            // machine that runs SetToDefault.
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Joins the two parts without checking either for emptiness. The dot is always
            // inserted, even when the domain part is empty.
            return ipGlobalProperties.HostName + "." + ipGlobalProperties.DomainName;
        }
        #endregion


        // Default serialization constructor.
        public GTCreoSystemEnvsAspect() { }


        // Portable serialization constructor.
        protected GTCreoSystemEnvsAspect(PortableFormatterConstructorContext context) { }


        /// <summary>
        /// Named in the class's PostSharp Serializer attribute. PostSharp calls CreateInstance to
        /// get an empty object, DeserializeFields to fill it, and SerializeObject when writing one
        /// out. Every field is written as an initialization argument and none as a constructor
        /// argument, because CreateInstance needs nothing from the stream.
        /// </summary>
        public class Serializer : ReferenceTypeSerializer
        {
            /// <summary>
            /// Writes each private backing field under a key of the form
            /// &lt;Name&gt;k__BackingField, together with a scope string that is the aspect's full
            /// type name. Every key and scope written here must be read back with the same pair in
            /// DeserializeFields, or that value is not restored.
            /// </summary>
            public override void SerializeObject(object obj, IArgumentsWriter constructorArguments, IArgumentsWriter initializationArguments)
            {
                // Casts the incoming object to the aspect type. The local variable shares the
                // class name, and inside this method that name refers to the local.
                GTCreoSystemEnvsAspect GTCreoSystemEnvsAspect = (GTCreoSystemEnvsAspect)obj;
                // Reads the private fields directly, not through the properties, so the stored
                // values include nulls that the non-nullable property types do not show.
                initializationArguments.SetValue("<AdditionalFiles>k__BackingField", GTCreoSystemEnvsAspect.additionalFiles, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<AdminPassword>k__BackingField", GTCreoSystemEnvsAspect.adminPassword, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // AdminPwdOrgId is excluded from Entity Framework mapping, yet it is still written
                // here, so it travels with the aspect.
                initializationArguments.SetValue("<AdminPwdOrgId>k__BackingField", GTCreoSystemEnvsAspect.adminPwdOrgId, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<AdminUserName>k__BackingField", GTCreoSystemEnvsAspect.adminUserName, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<AltPath>k__BackingField", GTCreoSystemEnvsAspect.altPath, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<AutoReg>k__BackingField", GTCreoSystemEnvsAspect.autoReg, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<AutoRen>k__BackingField", GTCreoSystemEnvsAspect.autoRen, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<BrowserUrls>k__BackingField", GTCreoSystemEnvsAspect.browserUrls, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<CalLicExtensions>k__BackingField", GTCreoSystemEnvsAspect.calLicExtensions, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<CompressWs>k__BackingField", GTCreoSystemEnvsAspect.compressWs, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Enum fields are written as their enum values. DeserializeFields reads each one
                // back with the same enum type.
                initializationArguments.SetValue("<ConfigFileLocation>k__BackingField", GTCreoSystemEnvsAspect.configFileLocation, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ConfigInHome>k__BackingField", GTCreoSystemEnvsAspect.configInHome, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<CopyConfigPro>k__BackingField", GTCreoSystemEnvsAspect.copyConfigPro, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<CopyConfigSup>k__BackingField", GTCreoSystemEnvsAspect.copyConfigSup, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<CopyConfigUi>k__BackingField", GTCreoSystemEnvsAspect.copyConfigUi, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<CopyConfVal>k__BackingField", GTCreoSystemEnvsAspect.copyConfVal, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The nullable DateTime is written as is, so a missing date stays missing after a
                // round trip.
                initializationArguments.SetValue("<CredentialsEol>k__BackingField", GTCreoSystemEnvsAspect.credentialsEol, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<CreoAgentHome>k__BackingField", GTCreoSystemEnvsAspect.creoAgentHome, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The nullable data field is passed through without replacing null with an empty
                // string.
                initializationArguments.SetValue("<Data>k__BackingField", GTCreoSystemEnvsAspect.data, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DefaultLicBorrowDuration>k__BackingField", GTCreoSystemEnvsAspect.defaultLicBorrowDuration, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigProInAltPath>k__BackingField", GTCreoSystemEnvsAspect.delConfigProInAltPath, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigProInHome>k__BackingField", GTCreoSystemEnvsAspect.delConfigProInHome, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigProInStart>k__BackingField", GTCreoSystemEnvsAspect.delConfigProInStart, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigProInText>k__BackingField", GTCreoSystemEnvsAspect.delConfigProInText, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigSupInAltPath>k__BackingField", GTCreoSystemEnvsAspect.delConfigSupInAltPath, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigSupInText>k__BackingField", GTCreoSystemEnvsAspect.delConfigSupInText, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigUiInAltPath>k__BackingField", GTCreoSystemEnvsAspect.delConfigUiInAltPath, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigUiInHome>k__BackingField", GTCreoSystemEnvsAspect.delConfigUiInHome, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigUiInStart>k__BackingField", GTCreoSystemEnvsAspect.delConfigUiInStart, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelConfigUiInText>k__BackingField", GTCreoSystemEnvsAspect.delConfigUiInText, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DeleteConfVal>k__BackingField", GTCreoSystemEnvsAspect.deleteConfVal, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelMapkeysProInAltPath>k__BackingField", GTCreoSystemEnvsAspect.delMapkeysProInAltPath, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelMapkeysProInHome>k__BackingField", GTCreoSystemEnvsAspect.delMapkeysProInHome, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DelMapkeysProInText>k__BackingField", GTCreoSystemEnvsAspect.delMapkeysProInText, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DisplayCreoSel>k__BackingField", GTCreoSystemEnvsAspect.displayCreoSel, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DisplayInvalidProjects>k__BackingField", GTCreoSystemEnvsAspect.displayInvalidProjects, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DisplayLangSel>k__BackingField", GTCreoSystemEnvsAspect.displayLangSel, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DoTaskKills>k__BackingField", GTCreoSystemEnvsAspect.doTaskKills, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<DupGroup>k__BackingField", GTCreoSystemEnvsAspect.dupGroup, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<EnableStopBatches>k__BackingField", GTCreoSystemEnvsAspect.enableStopBatches, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<EnableWfKeys>k__BackingField", GTCreoSystemEnvsAspect.enableWfKeys, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ExtractMapkeysPro>k__BackingField", GTCreoSystemEnvsAspect.extractMapkeysPro, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ExtractMapkeysSup>k__BackingField", GTCreoSystemEnvsAspect.extractMapkeysSup, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<FilterCreoLang>k__BackingField", GTCreoSystemEnvsAspect.filterCreoLang, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<FreeDiskSpace>k__BackingField", GTCreoSystemEnvsAspect.freeDiskSpace, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<GetLicExtensions>k__BackingField", GTCreoSystemEnvsAspect.getLicExtensions, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<GetUsedBy>k__BackingField", GTCreoSystemEnvsAspect.getUsedBy, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The GtfcAdmin field is written like any other, even though its property lacks
                // the aspect attributes.
                initializationArguments.SetValue("<GtfcAdmin>k__BackingField", GTCreoSystemEnvsAspect.gtfcAdmin, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Writes the primary-key value, so a deserialized aspect keeps its database
                // identity.
                initializationArguments.SetValue("<Id>k__BackingField", GTCreoSystemEnvsAspect.id, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<InstallDiagnosticTools>k__BackingField", GTCreoSystemEnvsAspect.installDiagnosticTools, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<InstallExecutionPath>k__BackingField", GTCreoSystemEnvsAspect.installExecutionPath, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<InstallHelp>k__BackingField", GTCreoSystemEnvsAspect.installHelp, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<InstallMethod>k__BackingField", GTCreoSystemEnvsAspect.installMethod, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<InstallTargetFolder>k__BackingField", GTCreoSystemEnvsAspect.installTargetFolder, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<InstallThumbnailViewer>k__BackingField", GTCreoSystemEnvsAspect.installThumbnailViewer, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<InstallType>k__BackingField", GTCreoSystemEnvsAspect.installType, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<Lang>k__BackingField", GTCreoSystemEnvsAspect.lang, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<MaxHttpUpload>k__BackingField", GTCreoSystemEnvsAspect.maxHttpUpload, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<MaxLicBorrowDuration>k__BackingField", GTCreoSystemEnvsAspect.maxLicBorrowDuration, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The key here is <Mc>k__BackingField, not <McConfig>. DeserializeFields reads the
                // same short key, so a rename must change both places together.
                initializationArguments.SetValue("<Mc>k__BackingField", GTCreoSystemEnvsAspect.mcConfig, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<OnlyProjectKey>k__BackingField", GTCreoSystemEnvsAspect.onlyProjectKey, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<OptimizeActivex>k__BackingField", GTCreoSystemEnvsAspect.optimizeActivex, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<PlotConfigDir>k__BackingField", GTCreoSystemEnvsAspect.plotConfigDir, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<PlotFileDir>k__BackingField", GTCreoSystemEnvsAspect.plotFileDir, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ProeDir>k__BackingField", GTCreoSystemEnvsAspect.proeDir, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ProeStdKey>k__BackingField", GTCreoSystemEnvsAspect.proeStdKey, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ProeUserDir>k__BackingField", GTCreoSystemEnvsAspect.proeUserDir, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ProWtThreads>k__BackingField", GTCreoSystemEnvsAspect.proWtThreads, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<PTCDefaultLicServer>k__BackingField", GTCreoSystemEnvsAspect.ptcDefaultLicServer, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<PtcWfCache>k__BackingField", GTCreoSystemEnvsAspect.ptcWfCache, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<PtcWfRoot>k__BackingField", GTCreoSystemEnvsAspect.ptcWfRoot, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<SetupFolder>k__BackingField", GTCreoSystemEnvsAspect.setupFolder, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ShowLics>k__BackingField", GTCreoSystemEnvsAspect.showLics, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<ShowNewVersionNotification>k__BackingField", GTCreoSystemEnvsAspect.showNewVersionNotification, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Writes the referenced settings object, not a copy of its values, so that
                // object's own serialization handles its contents.
                initializationArguments.SetValue("<StandardSystemEnvs>k__BackingField", GTCreoSystemEnvsAspect.standardSystemEnvs, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<StopWssize>k__BackingField", GTCreoSystemEnvsAspect.stopWssize, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<SyncBeforeProjectStart>k__BackingField", GTCreoSystemEnvsAspect.syncBeforeProjectStart, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<SyncOnDisconnect>k__BackingField", GTCreoSystemEnvsAspect.syncOnDisconnect, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<SyncProeKeys>k__BackingField", GTCreoSystemEnvsAspect.syncProeKeys, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Writes SystemEnvId, which can be -1 after SetToDefault, and it round-trips
                // unchanged.
                initializationArguments.SetValue("<SystemEnvId>k__BackingField", GTCreoSystemEnvsAspect.systemEnvId, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<TimeoutFlexServer>k__BackingField", GTCreoSystemEnvsAspect.timeoutFlexServer, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<TrailDir>k__BackingField", GTCreoSystemEnvsAspect.trailDir, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<UiFileLocation>k__BackingField", GTCreoSystemEnvsAspect.uiFileLocation, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<UseAltPath>k__BackingField", GTCreoSystemEnvsAspect.useAltPath, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<UsePdm>k__BackingField", GTCreoSystemEnvsAspect.usePdm, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<UserConfigDir>k__BackingField", GTCreoSystemEnvsAspect.userConfigDir, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<UserConfigPro>k__BackingField", GTCreoSystemEnvsAspect.userConfigPro, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<UserConfigUi>k__BackingField", GTCreoSystemEnvsAspect.userConfigUi, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<WcContext>k__BackingField", GTCreoSystemEnvsAspect.wcContext, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<WcContextType>k__BackingField", GTCreoSystemEnvsAspect.wcContextType, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<WcSetOnline>k__BackingField", GTCreoSystemEnvsAspect.wcSetOnline, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<WcSrvName>k__BackingField", GTCreoSystemEnvsAspect.wcSrvName, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<WcSrvUrl>k__BackingField", GTCreoSystemEnvsAspect.wcSrvUrl, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<WcWs>k__BackingField", GTCreoSystemEnvsAspect.wcWs, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                initializationArguments.SetValue("<WriteFireWallEntries>k__BackingField", GTCreoSystemEnvsAspect.writeFireWallEntries, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The last key written. The list covers every backing field the class declares.
                initializationArguments.SetValue("<XmlFiles>k__BackingField", GTCreoSystemEnvsAspect.xmlFiles, "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
            }

            /// <summary>
            /// Assigns each private field straight from the stored arguments, bypassing the
            /// property setters. Each value is fetched by its key and scope, and the type argument
            /// of each GetValue call must match the type that was written.
            /// </summary>
            public override void DeserializeFields(object obj, IArgumentsReader initializationArguments)
            {
                // The same cast as in SerializeObject. The object comes from CreateInstance, so it
                // is always of this type.
                GTCreoSystemEnvsAspect GTCreoSystemEnvsAspect = (GTCreoSystemEnvsAspect)obj;
                // Overwrites the empty-string default set by the field initializer with the stored
                // value.
                GTCreoSystemEnvsAspect.additionalFiles = initializationArguments.GetValue<string>("<AdditionalFiles>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.adminPassword = initializationArguments.GetValue<string>("<AdminPassword>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.adminPwdOrgId = initializationArguments.GetValue<long>("<AdminPwdOrgId>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.adminUserName = initializationArguments.GetValue<string>("<AdminUserName>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.altPath = initializationArguments.GetValue<string>("<AltPath>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The enum types are spelled with full namespaces, which match the
                // Shared.Enums.SUT and Api.Enums.SUT using directives at the top.
                GTCreoSystemEnvsAspect.autoReg = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<AutoReg>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.autoRen = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<AutoRen>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.browserUrls = initializationArguments.GetValue<string>("<BrowserUrls>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.calLicExtensions = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<CalLicExtensions>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.compressWs = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<CompressWs>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.configFileLocation = initializationArguments.GetValue<Api.Enums.SUT.GTConfigFileLocation>("<ConfigFileLocation>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.configInHome = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<ConfigInHome>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.copyConfigPro = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<CopyConfigPro>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.copyConfigSup = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<CopyConfigSup>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.copyConfigUi = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<CopyConfigUi>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.copyConfVal = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<CopyConfVal>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Reading as DateTime? keeps a stored null as null.
                GTCreoSystemEnvsAspect.credentialsEol = initializationArguments.GetValue<DateTime?>("<CredentialsEol>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.creoAgentHome = initializationArguments.GetValue<string>("<CreoAgentHome>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // GetValue<string?> is the same runtime call as GetValue<string>. The annotation
                // only records that null is expected.
                GTCreoSystemEnvsAspect.data = initializationArguments.GetValue<string?>("<Data>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.defaultLicBorrowDuration = initializationArguments.GetValue<int?>("<DefaultLicBorrowDuration>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigProInAltPath = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigProInAltPath>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigProInHome = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigProInHome>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigProInStart = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigProInStart>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigProInText = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigProInText>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigSupInAltPath = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigSupInAltPath>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigSupInText = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigSupInText>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigUiInAltPath = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigUiInAltPath>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigUiInHome = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigUiInHome>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigUiInStart = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigUiInStart>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delConfigUiInText = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelConfigUiInText>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.deleteConfVal = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DeleteConfVal>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delMapkeysProInAltPath = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelMapkeysProInAltPath>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delMapkeysProInHome = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelMapkeysProInHome>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.delMapkeysProInText = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DelMapkeysProInText>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.displayCreoSel = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DisplayCreoSel>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.displayInvalidProjects = initializationArguments.GetValue<Api.Enums.SUT.GTDisplayProjects>("<DisplayInvalidProjects>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.displayLangSel = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DisplayLangSel>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.doTaskKills = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DoTaskKills>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.dupGroup = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<DupGroup>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.enableStopBatches = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<EnableStopBatches>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.enableWfKeys = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<EnableWfKeys>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.extractMapkeysPro = initializationArguments.GetValue<Api.Enums.SUT.GTExtractMapkeysPro>("<ExtractMapkeysPro>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.extractMapkeysSup = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<ExtractMapkeysSup>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.filterCreoLang = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<FilterCreoLang>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.freeDiskSpace = initializationArguments.GetValue<string>("<FreeDiskSpace>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.getLicExtensions = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<GetLicExtensions>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.getUsedBy = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<GetUsedBy>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.gtfcAdmin = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<GtfcAdmin>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Restores the primary key, so identity survives the round trip.
                GTCreoSystemEnvsAspect.id = initializationArguments.GetValue<long>("<Id>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.installDiagnosticTools = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<InstallDiagnosticTools>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.installExecutionPath = initializationArguments.GetValue<string>("<InstallExecutionPath>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.installHelp = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<InstallHelp>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The install enums are named without a namespace, resolved through the
                // CreoApp.Install.Enum using directive.
                GTCreoSystemEnvsAspect.installMethod = initializationArguments.GetValue<GTCreoInstallMethod>("<InstallMethod>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // May restore null, since SetToDefault can leave this field null before it is
                // written.
                GTCreoSystemEnvsAspect.installTargetFolder = initializationArguments.GetValue<string>("<InstallTargetFolder>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.installThumbnailViewer = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<InstallThumbnailViewer>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.installType = initializationArguments.GetValue<GTCreoInstallType>("<InstallType>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.lang = initializationArguments.GetValue<Api.Enums.SUT.GTCreoLangId>("<Lang>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.maxHttpUpload = initializationArguments.GetValue<int?>("<MaxHttpUpload>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.maxLicBorrowDuration = initializationArguments.GetValue<int?>("<MaxLicBorrowDuration>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Reads the short <Mc> key that SerializeObject used for mcConfig.
                GTCreoSystemEnvsAspect.mcConfig = initializationArguments.GetValue<string>("<Mc>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.onlyProjectKey = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<OnlyProjectKey>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.optimizeActivex = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<OptimizeActivex>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.plotConfigDir = initializationArguments.GetValue<string>("<PlotConfigDir>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.plotFileDir = initializationArguments.GetValue<string>("<PlotFileDir>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.proeDir = initializationArguments.GetValue<string>("<ProeDir>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.proeStdKey = initializationArguments.GetValue<string>("<ProeStdKey>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.proeUserDir = initializationArguments.GetValue<string>("<ProeUserDir>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.proWtThreads = initializationArguments.GetValue<int?>("<ProWtThreads>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.ptcDefaultLicServer = initializationArguments.GetValue<int?>("<PTCDefaultLicServer>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.ptcWfCache = initializationArguments.GetValue<string>("<PtcWfCache>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.ptcWfRoot = initializationArguments.GetValue<string>("<PtcWfRoot>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.setupFolder = initializationArguments.GetValue<string>("<SetupFolder>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.showLics = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<ShowLics>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.showNewVersionNotification = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<ShowNewVersionNotification>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Reads the referenced settings object back through its interface type.
                GTCreoSystemEnvsAspect.standardSystemEnvs = initializationArguments.GetValue<IGTStandardSystemEnvs>("<StandardSystemEnvs>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.stopWssize = initializationArguments.GetValue<int?>("<StopWssize>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.syncBeforeProjectStart = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<SyncBeforeProjectStart>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.syncOnDisconnect = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<SyncOnDisconnect>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.syncProeKeys = initializationArguments.GetValue<Api.Enums.SUT.GTPsfSyncType>("<SyncProeKeys>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // Restores SystemEnvId exactly, including a -1 left by SetToDefault.
                GTCreoSystemEnvsAspect.systemEnvId = initializationArguments.GetValue<long>("<SystemEnvId>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.timeoutFlexServer = initializationArguments.GetValue<int?>("<TimeoutFlexServer>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.trailDir = initializationArguments.GetValue<string>("<TrailDir>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.uiFileLocation = initializationArguments.GetValue<Api.Enums.SUT.GTUiFileLocation>("<UiFileLocation>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.useAltPath = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<UseAltPath>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.usePdm = initializationArguments.GetValue<Api.Enums.SUT.GTTbxSearchMode>("<UsePdm>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.userConfigDir = initializationArguments.GetValue<string>("<UserConfigDir>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.userConfigPro = initializationArguments.GetValue<string>("<UserConfigPro>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.userConfigUi = initializationArguments.GetValue<string>("<UserConfigUi>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.wcContext = initializationArguments.GetValue<string>("<WcContext>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.wcContextType = initializationArguments.GetValue<Api.Enums.SUT.GTSutWcContextType>("<WcContextType>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.wcSetOnline = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<WcSetOnline>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.wcSrvName = initializationArguments.GetValue<string>("<WcSrvName>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.wcSrvUrl = initializationArguments.GetValue<string>("<WcSrvUrl>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.wcWs = initializationArguments.GetValue<string>("<WcWs>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                GTCreoSystemEnvsAspect.writeFireWallEntries = initializationArguments.GetValue<Shared.Enums.SUT.GTYesNo>("<WriteFireWallEntries>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
                // The last field restored. Every field SerializeObject writes is read back here,
                // so none is left at its initializer value.
                GTCreoSystemEnvsAspect.xmlFiles = initializationArguments.GetValue<string>("<XmlFiles>k__BackingField", "Database.Model.Templates.System.GTCreoSystemEnvsAspect");
            }

            /// <summary>
            /// Ignores both the requested type and the constructor arguments, and always builds
            /// this exact aspect type. Field initializers run during construction, then
            /// DeserializeFields overwrites every field with the stored values.
            /// </summary>
            public override object CreateInstance(Type type, IArgumentsReader constructorArguments)
            {
                // Passes null as the context. The protected constructor has an empty body, so the
                // argument is never read.
                return new GTCreoSystemEnvsAspect(null); // Portable serialization constructor.
            }
        }
    }
}
