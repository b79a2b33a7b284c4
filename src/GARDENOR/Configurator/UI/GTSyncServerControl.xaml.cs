/*
 * Shows one sync server's settings and reloads them through its view model, once at construction
 * and again on every database-loaded message. Whether the settings can be edited is set once in
 * the constructor from a global flag and the access group type.
 */
using System.Windows;
using System.Windows.Controls;

using GARDENOR.Context;
using GARDENOR.ViewModel;
using GARDENOR.Shared.UI.Generics;

using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Configurator.UI
{
  /// <inheritdoc cref="UserControl" />
  public partial class GTSyncServerControl
  {
    /// <inheritdoc cref="UserControl" />
    /// <param name="id">The sync server id</param>
    /// <param name="name">The name of the sync server</param>
    /// <param name="type">The type of access group</param>
    public GTSyncServerControl(long id, string name, GTAccessGroupType type) : base(id, type)
    {
      InitializeComponent();

      NameBox.Header = name;
      GTSyncServerViewModel viewModel = new GTSyncServerViewModel();
      DataContext = viewModel;

      GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
      GTMessenger.Send(new GTHelpBrowseMessage("config_sync.html"));

      // This reduces to ShowConfigPath being off or the type being Standard, so with the flag on,
      // a non-Standard group gets a read-only view.
      viewModel.IsEditable = !GTContextProvider.LazyLoadContext.Globals.Value.ShowConfigPath || (GTContextProvider.LazyLoadContext.Globals.Value.ShowConfigPath && type == GTAccessGroupType.Standard);

      FetchData();
    }

    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
      (DataContext as GTSyncServerViewModel)?.FetchData(Id);
    }
  }
}
