using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// new Application() creates the CoClass, here the Excel stand-in (stubs/Excel), as there is no COM under Mono.
    /// </summary>
    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    [TypeIdentifier]
    public interface Application : _Application
    {
    }
}
