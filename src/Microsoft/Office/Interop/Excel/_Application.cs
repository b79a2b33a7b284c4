/*
 * Excel application COM interface that exposes the workbooks, the active workbook and Quit, each
 * bound by its dispatch id.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface _Application
    {
        [DispId(572)]
        Workbooks Workbooks
        {
            [DispId(572)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(308)]
        Workbook ActiveWorkbook
        {
            [DispId(308)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Ends the Excel application behind this object.
        /// </summary>
        [DispId(302)]
        void Quit();
    }
}
