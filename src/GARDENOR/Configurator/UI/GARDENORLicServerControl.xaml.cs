using System.Windows;
using System.Windows.Controls;

using GARDENOR.ViewModel;
using GARDENOR.Shared.UI.Generics;

using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Configurator.UI
{
  /// <inheritdoc cref="UserControl" />
  public partial class GARDENORLicServerControl
  {
    /// <inheritdoc cref="UserControl" />
    /// <param name="id">The license server id</param>
    /// <param name="name">The name of the license server</param>
    /// <param name="type">The type of access group</param>
    public GARDENORLicServerControl(long id, string name, GTAccessGroupType type) : base(id, type)
    {
      InitializeComponent();

      NameBox.Header = name;

      // Each screen owns its own view model; the messenger callback below reads it back through
      // DataContext.
      DataContext = new GARDENORLicServerViewModel();

      // Reloads the view model whenever the database is (re)loaded, so the screen never shows
      // stale settings.
      GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
      GTMessenger.Send(new GTHelpBrowseMessage("config_gtslic.html"));

      // Initial load; the registration above only covers later database loads.
      FetchData();
    }

    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
      (DataContext as GARDENORLicServerViewModel)?.FetchData(this.Id);
    }
  }
}
