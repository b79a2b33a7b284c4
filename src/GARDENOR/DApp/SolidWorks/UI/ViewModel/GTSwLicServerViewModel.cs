/*
 * Keeps an observable list of license servers, adding one only when its name is non-empty and not
 * already listed, ignoring case.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARDENOR.DApp.SolidWorks.License.Data;
using Shared.Extensions;

namespace GARDENOR.DApp.SolidWorks.UI.ViewModel
{
    public class GTSwLicServerViewModel : ObservableCollection<GTSolidWorksLicServer>
    {
        public GTSolidWorksLicServer AddServer(GTSolidWorksLicServer server)
        {
            // A name like "SRV1" is skipped when "srv1" is already listed; the passed server is
            // returned either way, so callers can't tell whether it was added.
            if (!server.Name.IsEmpty() && !this.Any(x =>
                String.Equals(x.Name, server.Name, StringComparison.OrdinalIgnoreCase)))
            {
                Add(server);
            }

            return server;
        }
    }
}
