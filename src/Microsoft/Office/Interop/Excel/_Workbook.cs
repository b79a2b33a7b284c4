/*
 * Exposes two members of Excel's workbook COM interface. Sheets returns the workbook's sheet
 * collection. Close shuts the workbook and takes optional save, file-name and routing arguments;
 * LCIDConversion(3) appends the locale ID after them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;



namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("000208DA-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface _Workbook
    {
        [DispId(485)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Sheets Sheets
        {
            [DispId(485)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [LCIDConversion(3)]
        [DispId(277)]
        void Close([Optional, MarshalAs(UnmanagedType.Struct), In] object SaveChanges,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Filename,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object RouteWorkbook);
    }
}
