/*
 * Gathers PTC license context messages from the messenger into a holder that this manager owns and
 * disposes. The constructor registers for these messages unless the app status includes the Admin
 * state, in which case the holder stays empty.
 */
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Creo.License;
using Shared.DApp.Interfaces;
using Shared.AppStatus;
using Shared.Messages.Impl;
using System;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.NewLic.Server
{
    public class GTPtcLicServerManager : IGTDAppLicManager, IDisposable
    {
        private GTAppContext AppContext => GTContextProvider.AppContext;

        private readonly GTPtcLicenseServerHolder _holder = new GTPtcLicenseServerHolder();

        public GTPtcLicServerManager()
        {
            if (AppContext.AppStatus.Contains(GTAppStates.Admin)) return;

            // This instance is the recipient, and each received message is passed to AddToHolder,
            // which adds it to the holder.
            GTMessenger.Register<GTAddPtcLicenseContextMessage>(this, new MessageHandler<object, GTAddPtcLicenseContextMessage>(AddToHolder));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The holder is disposed only when disposing is true, which is the path Dispose()
                // takes.
                _holder.Dispose();
            }
        }

        private void AddToHolder(object recipient, GTAddPtcLicenseContextMessage obj)
        {
            _holder.Add(obj);
        }
    }
}
