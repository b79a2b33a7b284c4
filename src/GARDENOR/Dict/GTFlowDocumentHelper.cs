/*
 * Builds WPF flow-document pieces: headings, paragraphs, tables and table-of-contents entries.
 * Every text block starts from DefaultParagraph, and colours come from brushes in the running
 * application's resources. The anchored heading overloads set a Name that a TocEntry with
 * navigation looks up in its document's logical tree when clicked. Headings therefore need to sit
 * in the same FlowDocument that is passed to TocEntry.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using GARDENOR.Shared.DB.DTO;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;

namespace GARDENOR.Dict
{
    public static class GTFlowDocumentHelper
    {
        public static Paragraph Code(string text) {
            Paragraph p = DefaultParagraph();
            // A zero margin drops the paragraph's default spacing, so consecutive Code paragraphs
            // sit directly beneath one another.
            p.Margin = new Thickness(0, 0, 0, 0);
            p.Inlines.Add(new Run(text));
            return p;
        }

        public static TableCell ColHeaderCell(string text, TextAlignment alignment = TextAlignment.Left, FontWeight? fontWeight = null) {
            Paragraph p = DefaultParagraph();
            p.Inlines.Add(new Run(text));
            p.FontSize = 10;
            p.FontWeight = fontWeight ?? FontWeights.Bold;
            p.TextAlignment = alignment;
            p.BorderBrush = Brushes.White;
            p.Margin = new Thickness(5, 5, 5, 5);
            TableCell tableCell = new(p) { BorderBrush = Brushes.White };
            // FindResource throws when the key is missing, so this needs an Application with the
            // MahApps theme loaded. The cast fails if the resource is not a SolidColorBrush.
            tableCell.Background = (SolidColorBrush)Application.Current.FindResource("MahApps.Brushes.Gray4");
            return tableCell;
        }

        public static Paragraph H1(string text) {
            Paragraph ph = DefaultParagraph();
            ph.Inlines.Add(new Run(text));
            ph.FontSize = 16;
            ph.FontWeight = FontWeights.Bold;
            ph.Foreground = (SolidColorBrush)Application.Current.FindResource("MahApps.Brushes.WindowTitle");
            // A plain H1 starts a new page whenever the document is paginated.
            ph.BreakPageBefore = true;
            return ph;
        }

        /// <summary>
        /// Adds a Name that a TocEntry can look up. pageBreak defaults to true, which matches the
        /// plain overload.
        /// </summary>
        public static Paragraph H1(string text, string anchor, bool pageBreak = true) {
            Paragraph ph = H1(text);
            ph.Name = anchor;
            ph.BreakPageBefore = pageBreak;
            return ph;
        }

        public static Paragraph H2(string text) {
            Paragraph ph = DefaultParagraph();
            ph.Inlines.Add(new Run(text));
            ph.FontSize = 14;
            ph.FontWeight = FontWeights.Bold;
            ph.BorderBrush = Brushes.White;
            ph.Foreground = (SolidColorBrush)Application.Current.FindResource("MahApps.Brushes.WindowTitleHighlight");
            return ph;
        }

        /// <summary>
        /// Unlike the anchored H1, this defaults to no page break, which is the same as the plain
        /// H2.
        /// </summary>
        public static Paragraph H2(string text, string anchor, bool pageBreak = false) {
            Paragraph ph = H2(text);
            ph.Name = anchor;
            ph.BreakPageBefore = pageBreak;
            return ph;
        }

        /// <summary>
        /// Returned as Block, so a caller needs a cast to reach Paragraph members.
        /// </summary>
        public static Block H3(string text) {
            Paragraph ph = DefaultParagraph();
            ph.Inlines.Add(new Run(text));
            ph.FontSize = 12;
            ph.FontWeight = FontWeights.Bold;
            ph.Foreground = (SolidColorBrush)Application.Current.FindResource("MahApps.Brushes.Gray4");
            return ph;
        }
        
        public static Paragraph PlainParagraph(string text) {
            Paragraph p = DefaultParagraph();
            p.Inlines.Add(new Run(text));
            return p;
        }

        public static Table Table() {
            Table t = new();
            t.BorderThickness = new Thickness(0, 0, 0, 0);
            t.BorderBrush = Brushes.White;
            t.CellSpacing = 0;
            return t;
        }

        public static TableCell TableCell(string text, TextAlignment alignment = TextAlignment.Left, FontWeight? fontWeight = null) {
            Paragraph p = DefaultParagraph();
            p.FontSize = 10;
            p.Inlines.Add(new Run(text));
            p.TextAlignment = alignment;
            p.FontWeight = fontWeight ?? FontWeights.Normal;
            p.Margin = new Thickness(5, 5, 5, 5);
            return new TableCell(p) { BorderThickness = new Thickness(0, 0, 0, 0), BorderBrush = Brushes.White };
        }

        /// <summary>
        /// Modifies and wraps the caller's own paragraph, overwriting its alignment, weight and
        /// margin. Its font size and family are left as the caller set them.
        /// </summary>
        public static TableCell TableCell(Paragraph paragraph, TextAlignment alignment = TextAlignment.Left, FontWeight? fontWeight = null) {
            paragraph.TextAlignment = alignment;
            paragraph.FontWeight = fontWeight ?? FontWeights.Normal;
            paragraph.Margin = new Thickness(5, 5, 5, 5);
            
            return new TableCell(paragraph) { BorderThickness = new Thickness(0, 0, 0, 0), BorderBrush = Brushes.White };
        }

        public static TableCell TableCellCmd(string text, TextAlignment alignment = TextAlignment.Left, FontWeight? fontWeight = null) {
            Paragraph p = DefaultParagraph();
            p.FontSize = 10;
            // A monospaced font keeps command text aligned. Apart from this, the cell matches the
            // text TableCell.
            p.FontFamily = new FontFamily("Courier New");
            p.Inlines.Add(new Run(text));
            p.TextAlignment = alignment;
            p.FontWeight = fontWeight ?? FontWeights.Normal;
            p.Margin = new Thickness(5, 5, 5, 5);

            return new TableCell(p) { BorderThickness = new Thickness(0, 0, 0, 0), BorderBrush = Brushes.White };
        }

        public static Table TableTwoColumns(GridLength? firstColumnWidth = null, GridLength? secondColumnWidth = null)
        {
            GridLength firstColumnWidthActual = firstColumnWidth ?? new GridLength(260, GridUnitType.Pixel);
            // With GridUnitType.Auto the 600 is ignored and the second column sizes to its
            // content. The first column is fixed at 260 pixels unless a width is passed.
            GridLength secondColumnWidthActual = secondColumnWidth ?? new GridLength(600, GridUnitType.Auto);
            var t = Table();
            var tableCol1 = new TableColumn {Width = firstColumnWidthActual};
            var tableCol2 = new TableColumn {Width = secondColumnWidthActual};
            t.Columns.Add(tableCol1);
            t.Columns.Add(tableCol2);

            return t;
        }

        public static Paragraph TocEntry(string text, string anchor, bool hasNavigation, FlowDocument doc) {
            Paragraph ph = DefaultParagraph();
            ph.FontSize = 10;
            ph.FontWeight = FontWeights.Bold;
            
            // The command searches the document by name only at click time, so the target heading
            // may be added after this entry. Without navigation the hyperlink has no command and
            // does nothing when clicked.
            if (hasNavigation)
                ph.Inlines.Add(new Hyperlink(new Run(text)) {
                    Command = new GTSimpleCommand {
                        CanExecuteDelegate = _ => true,
                        ExecuteDelegate = _ => {
                            // Does nothing if no element has that name or the named element is not
                            // a Paragraph, such as a Table.
                            if (LogicalTreeHelper.FindLogicalNode(doc, anchor) is not Paragraph block)
                                return;

                            block.BringIntoView();
                        },
                    }
                });
            else
                ph.Inlines.Add(new Hyperlink(new Run(text)));

            return ph;
        }

        private static Paragraph DefaultParagraph() {
            Paragraph p = new();
            // WPF falls back to another font when no installed family matches this name.
            p.FontFamily = new FontFamily("Segoe UI regular");
            return p;
        }
    }
}
