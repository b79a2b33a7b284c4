/*
 * Holds one GTUnitDto, passed to the constructor and exposed as ChangedUnit.
 */
using Shared.DB.DTO;

namespace GARDENOR.Messages
{
    public class GTReloadSelectedUnitMessage
    {
        public GTUnitDto ChangedUnit { get; set; }

        public GTReloadSelectedUnitMessage(GTUnitDto unit)
        {
            ChangedUnit = unit;
        }
    }
}
