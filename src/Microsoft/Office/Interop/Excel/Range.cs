using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("00020846-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Range
    {
        /// <summary>
        /// For more than one cell a 1-based object[rows, columns]: double for numbers, string for text, null for empty cells.
        /// </summary>
        [DispId(6)]
        object Value
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [SpecialName]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Value([Optional, MarshalAs(UnmanagedType.Struct), In] object RangeValueDataType);

        /// <summary>
        /// As Value, but dates and currency come as double.
        /// </summary>
        [DispId(1388)]
        object Value2
        {
            [DispId(1388)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
    }
}
