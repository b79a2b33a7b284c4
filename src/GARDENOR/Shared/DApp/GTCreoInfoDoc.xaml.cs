using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CreoApp.DApp.Creo.UI.Info;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.UI;
using MahApps.Metro.Controls.Dialogs;
using Shared.Messages;
using Shared.Messages.Impl;
using PrintDialog = System.Windows.Controls.PrintDialog;

namespace GARDENOR.Shared.DApp {
    
    
    /// <summary>
    /// GTCreoInfoDoc
    /// </summary>
    public partial class GTCreoInfoDoc : MahApps.Metro.Controls.MetroWindow {
        
        /// <summary>
        /// These are const, so their values are copied into calling code at compile time. Changing
        /// one requires callers to be rebuilt.
        /// </summary>
        public const string PrjInfo = "a_1";
        public const string Net = "a_2";
        public const string App = "a_3";
        public const string AddEnv = "a_4";
        public const string Sync = "a_5";
        public const string Lic = "a_6";
        public const string CreoSettings = "a_7";
        public const string Cleanup = "a_8";
        public const string Write = "a_9";
        public const string WtSettings = "a_10";
        public const string UsedFiles = "a_11";
        public const string Batch = "a_12";
        public const string Sup = "a_13";
        public const string Pro = "a_14";
        public const string Ui = "a_15";
        public const string Val = "a_16";
        public const string Rights = "a_17";
        public const string Appendix = "a_18";
        public const string AllEnv = "a_19";
        public const string GeneratedPro = "a_20";
        public const string DynUi = "a_21";
        public const string GeneratedSup = "a_22";
        public const string GeneratedVal = "a_23";
        
        private readonly GTCreoProject _prj;
        
        public GTCreoInfoDoc(GTCreoInfoViewModel model) {
            InitializeComponent();
            // When model is null the TryGetTarget call is skipped, so _prj keeps the null set
            // here.
            _prj = null;
            if (model?.Prj.TryGetTarget(out _prj) != true) {
                // Closed once shown: the caller calls Show, which throws on a window closed here.
                Dispatcher.InvokeAsync(Close);
                return;
            }
            GTPrjInfoPageToc.Create(model, _prj, Document_View, true);
            GTPrjInfoPageInfo.Create(model, _prj, Document_View, true);
            GTPrjInfoPageNetwork.Create(model, _prj, Document_View, true);
            GTPrjInfoPageStarterApp.Create(model, _prj, Document_View, true);
            GTPrjInfoPageAddEnvVariables.Create(model, _prj, Document_View, true);
            GTPrjInfoPageSynchronization.Create(model, _prj, Document_View, true);
            GTPrjInfoPageLicense.Create(model, _prj, Document_View, true);
            GTPrjInfoPageCreoSettings.Create(model, _prj, Document_View, true);
            GTPrjInfoPageWindchill.Create(model, _prj, Document_View, true);
            GTPrjInfoPageUsedFiles.Create(model, _prj, Document_View, true);
            GTPrjInfoPageRights.Create(model, _prj, Document_View, true);
            GTPrjInfoPageEnvSettings.Create(model, _prj, Document_View, true);
            GTPrjInfoPageFinalConfigPro.Create(model, _prj, Document_View, true);
        }
        
        private void DoPrint(object sender, RoutedEventArgs e) {
            // Portrait is set before the dialog opens, and the user may still change it there.
            var dialog = new PrintDialog { PrintTicket = { PageOrientation = PageOrientation.Portrait } };
            // ShowDialog returns a nullable bool, and only an explicit false cancels. A null
            // result still prints.
            if (dialog.ShowDialog() == false) {
                return;
            }
            IDocumentPaginatorSource source = Document_View;
            dialog.PrintDocument(source.DocumentPaginator, "GENIUS TOOLS Starter Project Information");
        }
        
        private void DoSave(object sender, RoutedEventArgs e) {
            // The print server is disposed after printing, so the queue found here is used only
            // inside this block.
            using (var printServer = new LocalPrintServer()) {
                var dialog = new PrintDialog();
                // This takes the first queue whose name contains "PDF", compared ordinally and so
                // case-sensitively.
                PrintQueue pdfQueue = printServer.GetPrintQueues().FirstOrDefault(q => q.Name.Contains("PDF"));
                if (pdfQueue == null) {
                    GTMessenger.Send(new GTAskUserMessage("No Pdf Writer found", "No Pdf Writer found", MessageDialogStyle.Affirmative, null, null));
                    return;
                }
                dialog.PrintTicket.PageOrientation = PageOrientation.Portrait;
                // A null DisplayName or null _prj gives the name "unknown.pdf".
                pdfQueue.Comment = (_prj?.DisplayName ?? "unknown") + ".pdf";
                dialog.PrintQueue = pdfQueue;
                IDocumentPaginatorSource source = Document_View;
                dialog.PrintDocument(source.DocumentPaginator, (_prj?.DisplayName ?? "unknown") + ".pdf");
            }
        }
    }
}
