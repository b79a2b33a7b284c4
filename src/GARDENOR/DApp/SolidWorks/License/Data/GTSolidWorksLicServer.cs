/*
 * Models one license server entry for the view model: the constructor picks an analyzer factory
 * from a system setting, wraps it in a request context and registers the entry with the server
 * view model. RequestLicense passes this entry to that context, and PingHost measures round-trip
 * time to the host part of Name and sets Reachable.
 */
using System.Net.NetworkInformation;
using System.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.DApp.SolidWorks.License.impl;
using GARDENOR.DApp.SolidWorks.UI.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.ViewModel;

namespace GARDENOR.DApp.SolidWorks.License.Data;

[NotifyPropertyChanged(
    ExcludeExplicitProperties = true
)]
public class GTSolidWorksLicServer : GTBindableBaseNoValidation
{
    private bool _up;

    public GTSolidWorksLicServer(string name)
    {
        Name = name;
        NotRequested = true;
        // True only when the system setting's GetUsedBy equals Yes; then the user-aware analyzer
        // factory is used.
        var usedBy = ValidationContext.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTSwxSystemEnvs>().GetUsedBy == GTYesNo.Yes;
        Requester = new GTSolidWorksLicContext(usedBy ? new GTSwLicUserAnalyzerFactory() : new GTSwLicAnalyzerFactoryWithoutUser());
        // Runs last so the view model receives a fully initialised entry; if no view model service
        // resolves, registration is skipped.
        RegisterInViewModel();
    }

    public bool Down
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public bool NotRequested
    {
        get;
        set;
    }

    public bool Offline
    {
        get;
        set;
    }

    public string Ping
    {
        get;
        set;
    }

    public bool Reachable
    {
        get;
        set;
    }

    public GTSolidWorksLicContext Requester
    {
        get;
        set;
    }

    public string ResponseTime
    {
        get;
        set;
    }

    public bool Up
    {
        get => _up;
        set
        {
            _ = SetProperty(ref _up, value);
            // Keeps Down as the inverse of Up; assigning Down directly breaks that pairing.
            Down = !value;
        }
    }

    public void RequestLicense(string lmUtilExe, int timeout)
        => Requester.DoRequests(lmUtilExe, this, timeout);

    private long PingHost()
    {
        // Stays -1 on a non-success status, a null reply or an exception.
        var ret = -1L;
        var t = new Thread(() =>
        {
            var ping = new Ping();
            try
            {
                // Name must hold a host after '@', e.g. "27000@srv1" pings "srv1"; without '@' the
                // index throws, is swallowed, and -1 results.
                var myresponse = ping.Send(Name.Split('@')[1], 2000);
                if (myresponse != null && myresponse.Status == IPStatus.Success)
                {
                    ret = myresponse.RoundtripTime;
                }
            }
            catch
            {
            }
        });
        t.Start();
        // Join waits at most 2000 ms, so a hung or slow ping thread leaves Reachable false even if
        // the reply arrives later; its late result is ignored and -1 returned then.
        var result = t.Join(2000) ? ret : -1;
        // A 0 ms round trip still counts as reachable.
        Reachable = result >= 0;
        return result;
    }

    private void RegisterInViewModel()
        => Ioc.Default
            .GetService<GTSwLicServerViewModel>()?
            .AddServer(this);

}
