/*
 * Keeps numbered access routes to the tooltip objects this view model holds for the Creo project
 * properties. Each private property ProjectParameterToolTip01 to ProjectParameterToolTip29 reads
 * and writes one backing field. For 01 to 21 the field is named after the property it describes,
 * from applProjectDirTip to projectNameTip. For 22 to 29 the field carries the same number as the
 * property. The Get/Set method pairs for 13 to 29 call those properties, so a value written by
 * method, property or field is the same stored value; nothing here validates or notifies, and the
 * calls can come in any order.
 */
using GARDENOR.Shared.ViewModel;

namespace GARDENOR.ViewModel 
{
    /// <summary>
    /// Подсказка к окну свойств проекта Creo
    /// </summary>
    public partial class GTCreoProjectToolTipViewModel : GTAbstractToolTipViewModel {

        /// <summary>
        /// Подсказка к свойству "ApplProjectDir".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip01 {
            // Returns whatever applProjectDirTip holds when called, with no fallback value and no
            // lazy creation.
            get { return applProjectDirTip; }
            // Assigns without any check, so a later write replaces the earlier one and only the
            // latest value is kept.
            set { applProjectDirTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "AppType".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip02 {
            // The number 02 is only an access route; the data itself lives in appTypeTip, so
            // writing either the property or the field changes what both return.
            get { return appTypeTip; }
            // Plain overwrite of appTypeTip; writing the same value twice has no further effect.
            set { appTypeTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "Comment".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip03 {
            get { return commentTip; }
            set { commentTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "DataDir".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip04 {
            get { return dataDirTip; }
            set { dataDirTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "DefaultBorrowDuration".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip05 {
            // Property 05 and field defaultBorrowDurationTip are two names for one slot: after a
            // write through either, a read through the other gives the same value.
            get { return defaultBorrowDurationTip; }
            set { defaultBorrowDurationTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "DisplayName".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip06 {
            get { return displayNameTip; }
            set { displayNameTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "ExternStartCmd".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip07 {
            get { return externStartCmdTip; }
            set { externStartCmdTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "ExternStartCmdArgs".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip08 {
            get { return externStartCmdArgsTip; }
            set { externStartCmdArgsTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "IsHidden".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip09 {
            get { return isHiddenTip; }
            set { isHiddenTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "IsLocked".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip10 {
            // Like every accessor in this class, this reads the field directly, so it costs no
            // lookup and cannot throw for an empty slot.
            get { return isLockedTip; }
            set { isLockedTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "Lang".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip11 {
            get { return langTip; }
            set { langTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "LicServer".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip12 {
            get { return licServerTip; }
            set { licServerTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "LicServerBehavior".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip13 {
            // Number 13 is the lowest that also has a Get/Set method pair below; 01 to 12 can be
            // reached only through their properties or fields.
            get { return licServerBehaviorTip; }
            set { licServerBehaviorTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "MaxBorrowDuration".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip14 {
            get { return maxBorrowDurationTip; }
            set { maxBorrowDurationTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "MaxVersion".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip15 {
            get { return maxVersionTip; }
            set { maxVersionTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "MinVersion".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip16 {
            get { return minVersionTip; }
            set { minVersionTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "ProeDir".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip17 {
            // Reads proeDirTip; the number 17 maps to it only through this getter.
            get { return proeDirTip; }
            set { proeDirTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "ProeStdKey".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip18 {
            get { return proeStdKeyTip; }
            set { proeStdKeyTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "ProeUserDir".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip19 {
            get { return proeUserDirTip; }
            set { proeUserDirTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "ProjectImage".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip20 {
            get { return projectImageTip; }
            set { projectImageTip = value; }
        }

        /// <summary>
        /// Подсказка к свойству "ProjectName".
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip21 {
            get { return projectNameTip; }
            set { projectNameTip = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip22 {
            // From 22 on, the backing field is named with the number alone, so these accessors do
            // not record which project parameter each tooltip belongs to.
            get { return projectParameterToolTip22; }
            // Stores straight into projectParameterToolTip22, the same field
            // SetProjectParameterToolTip22 reaches by way of this setter.
            set { projectParameterToolTip22 = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip23 {
            get { return projectParameterToolTip23; }
            set { projectParameterToolTip23 = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip24 {
            get { return projectParameterToolTip24; }
            set { projectParameterToolTip24 = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip25 {
            get { return projectParameterToolTip25; }
            set { projectParameterToolTip25 = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip26 {
            get { return projectParameterToolTip26; }
            set { projectParameterToolTip26 = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip27 {
            get { return projectParameterToolTip27; }
            set { projectParameterToolTip27 = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip28 {
            get { return projectParameterToolTip28; }
            set { projectParameterToolTip28 = value; }
        }

        /// <summary>
        /// Подсказка к параметру проекта.
        /// </summary>
        private GTAdminParameterToolTip ProjectParameterToolTip29 {
            // 29 is the highest number; a new tooltip slot matching 13 to 29 would take a field, a
            // property and a Get/Set pair.
            get { return projectParameterToolTip29; }
            set { projectParameterToolTip29 = value; }
        }

        /// <summary>
        /// Method form of the read for number 13: it goes through ProjectParameterToolTip13, so it
        /// returns the current value of licServerBehaviorTip.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip13() {
            return ProjectParameterToolTip13;
        }

        /// <summary>
        /// Writes through the property setter, so the value lands in licServerBehaviorTip, and
        /// whatever is passed, null included, is stored as given.
        /// </summary>
        private void SetProjectParameterToolTip13(GTAdminParameterToolTip value) {
            ProjectParameterToolTip13 = value;
        }

        /// <summary>
        /// Chain for 14: this method, then ProjectParameterToolTip14, then maxBorrowDurationTip.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip14() {
            return ProjectParameterToolTip14;
        }

        /// <summary>
        /// A value set here is returned by GetProjectParameterToolTip14 and by
        /// ProjectParameterToolTip14 alike, since all three share maxBorrowDurationTip.
        /// </summary>
        private void SetProjectParameterToolTip14(GTAdminParameterToolTip value) {
            ProjectParameterToolTip14 = value;
        }

        /// <summary>
        /// Returns maxVersionTip by way of ProjectParameterToolTip15.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip15() {
            return ProjectParameterToolTip15;
        }

        private void SetProjectParameterToolTip15(GTAdminParameterToolTip value) {
            ProjectParameterToolTip15 = value;
        }

        /// <summary>
        /// Returns minVersionTip by way of ProjectParameterToolTip16; no comparison with the number
        /// 15 value is made.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip16() {
            return ProjectParameterToolTip16;
        }

        private void SetProjectParameterToolTip16(GTAdminParameterToolTip value) {
            ProjectParameterToolTip16 = value;
        }

        /// <summary>
        /// Chain for 17: this method, then ProjectParameterToolTip17, then proeDirTip.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip17() {
            return ProjectParameterToolTip17;
        }

        private void SetProjectParameterToolTip17(GTAdminParameterToolTip value) {
            ProjectParameterToolTip17 = value;
        }

        /// <summary>
        /// Returns proeStdKeyTip through ProjectParameterToolTip18.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip18() {
            return ProjectParameterToolTip18;
        }

        private void SetProjectParameterToolTip18(GTAdminParameterToolTip value) {
            ProjectParameterToolTip18 = value;
        }

        /// <summary>
        /// Returns proeUserDirTip through ProjectParameterToolTip19.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip19() {
            return ProjectParameterToolTip19;
        }

        private void SetProjectParameterToolTip19(GTAdminParameterToolTip value) {
            ProjectParameterToolTip19 = value;
        }

        /// <summary>
        /// Returns projectImageTip through ProjectParameterToolTip20.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip20() {
            return ProjectParameterToolTip20;
        }

        private void SetProjectParameterToolTip20(GTAdminParameterToolTip value) {
            ProjectParameterToolTip20 = value;
        }

        /// <summary>
        /// Returns projectNameTip, the last of the fields named after a property.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip21() {
            return ProjectParameterToolTip21;
        }

        private void SetProjectParameterToolTip21(GTAdminParameterToolTip value) {
            ProjectParameterToolTip21 = value;
        }

        /// <summary>
        /// First of the methods whose target field has a number, not a parameter name: method, then
        /// ProjectParameterToolTip22, then projectParameterToolTip22.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip22() {
            return ProjectParameterToolTip22;
        }

        /// <summary>
        /// Stores the value in projectParameterToolTip22, replacing any earlier one.
        /// </summary>
        private void SetProjectParameterToolTip22(GTAdminParameterToolTip value) {
            ProjectParameterToolTip22 = value;
        }

        private GTAdminParameterToolTip GetProjectParameterToolTip23() {
            return ProjectParameterToolTip23;
        }

        private void SetProjectParameterToolTip23(GTAdminParameterToolTip value) {
            ProjectParameterToolTip23 = value;
        }

        /// <summary>
        /// Returns projectParameterToolTip24 through the property of the same number.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip24() {
            return ProjectParameterToolTip24;
        }

        private void SetProjectParameterToolTip24(GTAdminParameterToolTip value) {
            ProjectParameterToolTip24 = value;
        }

        private GTAdminParameterToolTip GetProjectParameterToolTip25() {
            return ProjectParameterToolTip25;
        }

        private void SetProjectParameterToolTip25(GTAdminParameterToolTip value) {
            ProjectParameterToolTip25 = value;
        }

        /// <summary>
        /// Returns projectParameterToolTip26 through the property of the same number.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip26() {
            return ProjectParameterToolTip26;
        }

        private void SetProjectParameterToolTip26(GTAdminParameterToolTip value) {
            ProjectParameterToolTip26 = value;
        }

        private GTAdminParameterToolTip GetProjectParameterToolTip27() {
            return ProjectParameterToolTip27;
        }

        private void SetProjectParameterToolTip27(GTAdminParameterToolTip value) {
            ProjectParameterToolTip27 = value;
        }

        /// <summary>
        /// Returns projectParameterToolTip28 through the property of the same number.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip28() {
            return ProjectParameterToolTip28;
        }

        private void SetProjectParameterToolTip28(GTAdminParameterToolTip value) {
            ProjectParameterToolTip28 = value;
        }

        /// <summary>
        /// Last getter of the series; it returns projectParameterToolTip29 with nothing added.
        /// </summary>
        private GTAdminParameterToolTip GetProjectParameterToolTip29() {
            return ProjectParameterToolTip29;
        }

        /// <summary>
        /// Last setter of the series: it returns nothing and raises nothing, so callers see the
        /// change only when they next read slot 29.
        /// </summary>
        private void SetProjectParameterToolTip29(GTAdminParameterToolTip value) {
            ProjectParameterToolTip29 = value;
        }
    }
}
