/*
 * View model handler for Geomagic Design X; it adds nothing to the generic handler.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.GeomagicDesignX.UI
{
    public class GTGeomagicDesignXViewModelHandler : GTGenericViewModelHandler<GTGeomagicDesignXViewModel>
    {
    }
}
