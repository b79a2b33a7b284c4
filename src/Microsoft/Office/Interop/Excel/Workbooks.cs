/*
 * Declares Excel's collection of open workbooks as a COM interface that .NET can call. The default
 * indexer returns one Workbook for an index passed as a VARIANT. Open loads a file and returns its
 * Workbook; Form2 reaches it through Application.Workbooks and passes only a path.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("000208DB-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Workbooks : IEnumerable
    {
        [IndexerName("_Default")]
        [DispId(0)]
        Workbook this[[MarshalAs(UnmanagedType.Struct), In] object Index]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Only Filename is required. Callers can omit the other fourteen arguments, and C# then
        /// passes them to Excel as missing VARIANTs. LCIDConversion(15) makes the runtime append
        /// the locale ID as the unmanaged argument after these fifteen.
        /// </summary>
        [LCIDConversion(15)]
        [DispId(1923)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Open([MarshalAs(UnmanagedType.BStr), In] string Filename, [Optional,
            MarshalAs(UnmanagedType.Struct), In] object UpdateLinks, [Optional, MarshalAs(UnmanagedType.Struct), In] object ReadOnly,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Format, [Optional, MarshalAs(UnmanagedType.Struct), In] object Password,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object WriteResPassword, [Optional, MarshalAs(UnmanagedType.Struct), In] object IgnoreReadOnlyRecommended,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Origin, [Optional, MarshalAs(UnmanagedType.Struct), In] object Delimiter,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Editable, [Optional, MarshalAs(UnmanagedType.Struct), In] object Notify,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Converter, [Optional, MarshalAs(UnmanagedType.Struct), In] object AddToMru,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Local, [Optional, MarshalAs(UnmanagedType.Struct), In] object CorruptLoad);
    }
}
