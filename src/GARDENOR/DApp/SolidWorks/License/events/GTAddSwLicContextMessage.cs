/*
 * Carries the server, LmUtilExe path and timeout used to add a license context, trimming the
 * server on construction.
 */
namespace GARDENOR.DApp.SolidWorks.License.events
{
    public class GTAddSwLicContextMessage
    {
        public string LmUtilExe { get; }
        public string Server { get; }
        public int Timeout { get; }

        public GTAddSwLicContextMessage(string server, string lmUtilExe, int timeout)
        {
            Server = server.Trim();
            LmUtilExe = lmUtilExe;
            Timeout = timeout;
        }
    }
}
