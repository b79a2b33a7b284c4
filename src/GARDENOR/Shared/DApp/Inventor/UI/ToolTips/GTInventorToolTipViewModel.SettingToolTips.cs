/*
 * Supplies the default help texts for the Inventor settings. Each property holds a
 * GTAdminParameterToolTip whose InfoText is set by an object initializer inside the property
 * initializer. These initializers run whenever a GTInventorToolTipViewModel is constructed, so
 * every instance gets its own tooltip objects, and the public setters let callers replace a whole
 * tooltip afterwards. The unit test mirrors every text exactly, so an edit here needs the same
 * edit there.
 */
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.Inventor.UI.ToolTips
{
    public partial class GTInventorToolTipViewModel : GARDENOR.Shared.ViewModel.GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Each initializer creates a new object per view model instance, so changing InfoText on
        /// one instance leaves other instances unchanged.
        /// </summary>
        public GTAdminParameterToolTip Data { get; set; }=new GTAdminParameterToolTip()
        {
            InfoText = "Diese Datei wird pro Sicht mit der jeweiligen Config-Datei versioniert."
        }; 
        public GTAdminParameterToolTip Lang { get; set; }=new GTAdminParameterToolTip()
        {
            InfoText = "Der Pfad, wo die sprachabhängigen Symboldateien abgelegt  (Sprachcode). Fals Inventor nicht auf Deutsch läuft, wird der Inventor-Sprachcode angehenkt."
        };
        /// <summary>
        /// Adjacent constant literals are joined into one string, so the stored text is the same as
        /// a single literal, with the example language list comma-separated and no spaces.
        /// </summary>
        public GTAdminParameterToolTip FilterLang { get; set; }=new GTAdminParameterToolTip()
        {
            InfoText = "Welche Sprachen zeigt DDS an? (per Komma getrennt, z.B. "+"de,it,en"+")"
        };

        public GTAdminParameterToolTip CopyCustomFile { get; set; }=new GTAdminParameterToolTip()
        {
            InfoText = "Diese Datei wird jedes Mal überschrieben mit der gleichnamigen Datei auf dem Server (weil sie dort auch versioniert wird). Mit ! voranstehend kann ein Muster z.B. *.ini angegeben werden."
        };
        public GTAdminParameterToolTip DelCustomFile { get; set; }=new GTAdminParameterToolTip()
        {
            InfoText = "Diese Datei wird, falls vorhanden, gelöscht. Mit ! voranstehend kann ein Muster z.B. *.ini angegeben werden."
        };

        public GTAdminParameterToolTip DelApplConfig { get; set; }=new GTAdminParameterToolTip()
        {
            InfoText = "Diese Datei wird, falls vorhanden, gelöscht."
        };

        /// <summary>
        /// The Dependent and Independent texts differ only in 'upper' versus 'anderen', and the
        /// test pins each one exactly, so keep them distinct when editing.
        /// </summary>
        public GTAdminParameterToolTip DelAddInsDependent { get; set; } = new GTAdminParameterToolTip()
        {
            InfoText = "Falls vorhanden, werden die upper, add-ins zuerst, sonst die anderen gelöscht."
        };

        public GTAdminParameterToolTip DelAddInsIndependent { get; set; } = new GTAdminParameterToolTip()
        {
            InfoText = "Falls vorhanden, werden die anderen, add-ins zuerst, sonst die anderen gelöscht."
        };

        /// <summary>
        /// This text and the one for MaxLicBorrowDuration end with the same parenthetical about
        /// 'Max', and both are checked verbatim.
        /// </summary>
        public GTAdminParameterToolTip DefaultLicBorrowDuration { get; set; } = new GTAdminParameterToolTip()
        {
            InfoText = "Dauer der Ausleihe in Tagen vorausgehend auf Standard setzen. (angezeigt wird 'Max', wenn als minimale Ausleihezeit) angegeben"
        };
        public GTAdminParameterToolTip MaxLicBorrowDuration { get; set; } = new GTAdminParameterToolTip()
        {
            InfoText = "Maximale Ausleihe in Tagen. (angezeigt wird 'Max', wenn als minimale Ausleihezeit) angegeben"
        };
        public GTAdminParameterToolTip  StartupFolder { get; set; } = new GTAdminParameterToolTip()
        {
            InfoText = "Hier kann noch ein relativer Pfad (bezogen auf INVENTORWORKINGDIRECTORY) angehängt werden."
        }; 
        public GTAdminParameterToolTip  UiLocation { get; set; } = new GTAdminParameterToolTip()
        {
            InfoText = "Locale, z.B. en-US, default: scheinbar unveränderlich deutsch(de-DE)"
        };  
        public GTAdminParameterToolTip  UiPath { get; set; } = new GTAdminParameterToolTip()
        {
            InfoText = "Hier befinden sich die Sprachdateien der Oberfläche."
        };

        /// <summary>
        /// UserApplConfig and EnableStopBatches are declared on the same lines as the preceding
        /// closing braces and are ordinary properties like the rest. The EnableStopBatches text
        /// ends in a run of spaces that is part of its value.
        /// </summary>
        public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; } = new GTAdminParameterToolTip() 
        {
            InfoText = "Falls gesetzt, wird vor dem 'das eigene UI starten' der Server nach Update geprüft (sowie nach einem Projekt suchen). Vor Allem, wenn das Inventor-eigene UI wegfällt,ist dies sinnvoll. (Default True, = update vor eigenes UI starten)"
        };        public GTAdminParameterToolTip UserApplConfig { get; set; } = new GTAdminParameterToolTip() 
        {
            InfoText = "Diese in applData gespeicherten datei überschreibt die vom Server geladene."
        };        public GTAdminParameterToolTip EnableStopBatches { get; set; } = new GTAdminParameterToolTip() 
        {
            InfoText =
                "Falls gesetzt, öffnet sich der Client und zeigt Meldungen an (Kill geht automatisch und auch Debug-Mode geht automatisch, dann zeigt sich der Stil(rot, orange, grün), falls Admin es nicht explizit so gesetzt hat)        "
        };
    }
}
