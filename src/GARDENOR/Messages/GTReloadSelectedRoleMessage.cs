/*
 * Holds one GTTblAccessGroupDto, passed to the constructor and exposed as ChangedRole.
 */
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.Messages
{
    public class GTReloadSelectedRoleMessage
    {
        public GTTblAccessGroupDto ChangedRole { get; set; }

        public GTReloadSelectedRoleMessage(GTTblAccessGroupDto role)
        {
            ChangedRole = role;
        }
    }
}
