/*
 * Binds one entry's application settings view to the view model passed in, loading its data on
 * construction and again on every GTDatabaseLoaded message.
 */
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI;

public partial class GTCedApplicationControl : GTUserControl
{
    public GTCedApplicationControl(long id, GTAccessGroupType type, string name, GTCedViewModel model) : base(id, type)
    {
        InitializeComponent();

        DataContext = model;
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

        FetchData();

        NameBlock.Header = name;
    }

    /// <summary>
    /// The default parameters let this serve both as the message handler and as a direct call.
    /// </summary>
    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        (DataContext as GTCedViewModel)?.FetchData(Id, Type);
    }
}
