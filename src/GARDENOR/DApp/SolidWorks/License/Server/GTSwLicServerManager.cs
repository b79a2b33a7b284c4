/*
 * Owns a GTSwLicServerHolder and, unless the app is in Admin state, forwards every
 * GTAddSwLicContextMessage to it.
 */
#nullable enable
using System;
using GARDENOR.Context;
using GARDENOR.DApp.SolidWorks.License.events;
using GARDENOR.DApp.SolidWorks.License.Server;
using Shared.AppStatus;
using Shared.DApp.Interfaces;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.DApp.SolidWorks.License.Server;

#nullable enable
public class GTSwLicServerManager : IGTDAppLicManager, IDisposable
{
    private readonly GTSwLicServerHolder _holder = new();

    public GTSwLicServerManager()
    {
        // The holder field is initialized before this body runs, so its worker thread exists even
        // in Admin state. The only difference is that no messages reach it.
        if (GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.Admin))
        {
            return;
        }

        GTMessenger.Register<GTAddSwLicContextMessage>(this, AddToHolder);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this); // http://stackoverflow.com/a/538238
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Stops the holder's worker thread and releases its queue and wait handle.
            _holder.Dispose();
        }
    }

    private void AddToHolder(object recipient, GTAddSwLicContextMessage obj)
    {
        _holder.Add(obj);
    }
}
