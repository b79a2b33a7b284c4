/*
 * Holds a bindable list of license servers whose names are non-empty and unique regardless of
 * case.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARDENOR.Shared.DApp.Creo.License;
using Shared.Extensions;

namespace GARDENOR.Shared.DApp.Creo.UI;

/// <summary>
/// 伺服器連線主機ViewModel
/// </summary>
public class GTPtcLicServerViewModel : ObservableCollection<GTPtcLicServer> {
    public GTPtcLicServer AddServer(GTPtcLicServer server) {
        if (!server.Name.IsEmpty() && !this.Any(x => string.Equals(x.Name, server.Name, StringComparison.OrdinalIgnoreCase))) Add(server);
        // Returned even when skipped as empty or duplicate.
        return server;
    }
}
