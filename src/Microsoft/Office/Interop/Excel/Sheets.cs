/*
 * Declares Excel's sheet collection as a COM interface: the default indexer and get_Item both take
 * an index as a VARIANT and return the sheet as a late-bound IDispatch object, which callers cast
 * to a worksheet.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [TypeIdentifier]
    [Guid("000208D7-0000-0000-C000-000000000046")]
    public interface Sheets : IEnumerable
    {

        [IndexerName("_Default")]
        [DispId(0)]
        object this[[MarshalAs(UnmanagedType.Struct), In] object Index]
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(0)]
            get;
        }

        [SpecialName]
        [DispId(170)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Item([MarshalAs(UnmanagedType.Struct), In] object Index);
    }
}
