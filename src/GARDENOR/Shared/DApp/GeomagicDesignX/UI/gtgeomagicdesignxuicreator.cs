/*
 * Pairs the Geomagic Design X customization and information controls with one shared view model
 * for the generic UI creator.
 */
using AutoProjectApp.DApp;

namespace GARDENOR.Shared.DApp.GeomagicDesignX.UI
{
  public class GTGeomagicDesignXUiCreator: GTGenericAppUiCreator<GTGeomagicDesignXCustomizationUI, Shared.DApp.Creo.UI.GTGeomagicDesignXInformation, GTGeomagicDesignXViewModel>
  {
    public GTGeomagicDesignXUiCreator(GTGeomagicDesignXViewModel model): base(model)
    {

    }
  }
}
