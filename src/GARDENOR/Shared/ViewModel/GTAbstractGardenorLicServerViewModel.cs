/*
 * Abstract view-model base that gives derived license-server views an initialization flag, a
 * license server record and a settable title.
 */
using Shared.DB.Model;
using Shared.ViewModel;
using System.Windows;

namespace GARDENOR.Shared.ViewModel
{
    public abstract class GTAbstractGardenorLicServerViewModel : GTBindableBase
    {
        #region fields
        protected bool IsInit;
        protected GARDENORLicServer TblLicServer;
        #endregion fields

        #region properties
        public string Title { get; set; }

        #endregion properties
    }
}
