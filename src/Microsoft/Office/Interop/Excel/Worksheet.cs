using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("000208D8-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Worksheet
    {
        /// <summary>
        /// The rectangle from the first to the last used cell, which need not start at A1.
        /// </summary>
        [DispId(412)]
        Range UsedRange
        {
            [DispId(412)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
