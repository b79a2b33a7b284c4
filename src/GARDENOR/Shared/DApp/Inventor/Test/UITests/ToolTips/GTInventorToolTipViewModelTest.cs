/*
 * NUnit tests for the Inventor tooltip view model. A fresh instance is built before every test.
 * One test checks the starting InfoText of each of its sixteen tooltip properties, and another
 * checks that a property can be replaced with a new tooltip object. Expected texts are compared
 * character for character, so editing a default text means editing its expectation here too.
 */
using GARDENOR.Shared.DApp.Inventor.UI.ToolTips;

namespace GARDENOR.Shared.DApp.Inventor.Test.UITests.ToolTips;

public class GTInventorToolTipViewModelTest
{
    /// <summary>
    /// Setup rebuilds this before each test, so a property replaced in one test does not carry over
    /// into another.
    /// </summary>
    private GTInventorToolTipViewModel _viewModel;

    [SetUp]
    public void Setup()
    {
        _viewModel = new GTInventorToolTipViewModel();
    }

    [Test]
    public void Constructor_InitializesAllToolTipsWithDefaultValues()
    {
        // Is.EqualTo compares strings exactly and case-sensitively, so spacing and punctuation
        // must match the initializer.
        Assert.That(_viewModel.Data.InfoText, Is.EqualTo("Diese Datei wird pro Sicht mit der jeweiligen Config-Datei versioniert."));
        // The double space before the parenthesis is part of the stored text and must stay in both
        // places.
        Assert.That(_viewModel.Lang.InfoText, Is.EqualTo("Der Pfad, wo die sprachabhängigen Symboldateien abgelegt  (Sprachcode). Fals Inventor nicht auf Deutsch läuft, wird der Inventor-Sprachcode angehenkt."));
        // The property joins three literals to build this text, and the joined result is what gets
        // compared.
        Assert.That(_viewModel.FilterLang.InfoText, Is.EqualTo("Welche Sprachen zeigt DDS an? (per Komma getrennt, z.B. de,it,en)"));
        Assert.That(_viewModel.CopyCustomFile.InfoText, Is.EqualTo("Diese Datei wird jedes Mal überschrieben mit der gleichnamigen Datei auf dem Server (weil sie dort auch versioniert wird). Mit ! voranstehend kann ein Muster z.B. *.ini angegeben werden."));
        Assert.That(_viewModel.DelCustomFile.InfoText, Is.EqualTo("Diese Datei wird, falls vorhanden, gelöscht. Mit ! voranstehend kann ein Muster z.B. *.ini angegeben werden."));
        Assert.That(_viewModel.DelApplConfig.InfoText, Is.EqualTo("Diese Datei wird, falls vorhanden, gelöscht."));
        Assert.That(_viewModel.DelAddInsDependent.InfoText, Is.EqualTo("Falls vorhanden, werden die upper, add-ins zuerst, sonst die anderen gelöscht."));
        Assert.That(_viewModel.DelAddInsIndependent.InfoText, Is.EqualTo("Falls vorhanden, werden die anderen, add-ins zuerst, sonst die anderen gelöscht."));
        Assert.That(_viewModel.DefaultLicBorrowDuration.InfoText, Is.EqualTo("Dauer der Ausleihe in Tagen vorausgehend auf Standard setzen. (angezeigt wird 'Max', wenn als minimale Ausleihezeit) angegeben"));
        Assert.That(_viewModel.MaxLicBorrowDuration.InfoText, Is.EqualTo("Maximale Ausleihe in Tagen. (angezeigt wird 'Max', wenn als minimale Ausleihezeit) angegeben"));
        Assert.That(_viewModel.StartupFolder.InfoText, Is.EqualTo("Hier kann noch ein relativer Pfad (bezogen auf INVENTORWORKINGDIRECTORY) angehängt werden."));
        Assert.That(_viewModel.UiLocation.InfoText, Is.EqualTo("Locale, z.B. en-US, default: scheinbar unveränderlich deutsch(de-DE)"));
        Assert.That(_viewModel.UiPath.InfoText, Is.EqualTo("Hier befinden sich die Sprachdateien der Oberfläche."));
        Assert.That(_viewModel.SyncBeforeProjectStart.InfoText, Is.EqualTo("Falls gesetzt, wird vor dem 'das eigene UI starten' der Server nach Update geprüft (sowie nach einem Projekt suchen). Vor Allem, wenn das Inventor-eigene UI wegfällt,ist dies sinnvoll. (Default True, = update vor eigenes UI starten)"));
        Assert.That(_viewModel.UserApplConfig.InfoText, Is.EqualTo("Diese in applData gespeicherten datei überschreibt die vom Server geladene."));
        // The trailing spaces inside the quotes belong to the expected value, so trimming either
        // side breaks this assertion.
        Assert.That(_viewModel.EnableStopBatches.InfoText, Is.EqualTo("Falls gesetzt, öffnet sich der Client und zeigt Meldungen an (Kill geht automatisch und auch Debug-Mode geht automatisch, dann zeigt sich der Stil(rot, orange, grün), falls Admin es nicht explizit so gesetzt hat)        "));
    }

    /// <summary>
    /// Only checks that the setter stores the given object and the getter returns it; the other
    /// fifteen properties are not touched.
    /// </summary>
    [Test]
    public void Properties_CanBeModifiedSuccessfully()
    {
        // The full namespace is written out because this file only imports the ToolTips namespace,
        // not GARDENOR.ViewModel.
        var newDataToolTip = new GARDENOR.ViewModel.GTAdminParameterToolTip { InfoText = "New Data Info" };
        // This replaces the whole tooltip object, not just its InfoText, so the view model no
        // longer references the default instance from the initializer.
        _viewModel.Data = newDataToolTip;
        Assert.That(_viewModel.Data.InfoText, Is.EqualTo("New Data Info"));
    }
}
