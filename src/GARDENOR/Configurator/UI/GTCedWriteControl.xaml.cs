/*
 * Binds one entry's write settings view to the given view model, loads its data on construction
 * and on each GTDatabaseLoaded message, and sets the group header to name.
 */
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI;

public partial class GTCedWriteControl : GTUserControl
{
    public GTCedWriteControl(long id, GTAccessGroupType type, string name, GTCedViewModel model) : base(id, type)
    {
        InitializeComponent();

        DataContext = model;
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

        FetchData();

        NameBlock.Header = name;
    }

    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        (DataContext as GTCedViewModel)?.FetchData(Id, Type);
    }
}
