/*
 * Links a right to a role by their ids, with a boolean value.
 */
namespace Shared.DB.Model
{
    public class GTRoleRightDto
    {
        public long Id { get; set; }

        public long RightId { get; set; }

        public long RoleId { get; set; }

        public bool TxtValue { get; set; }
    }
}
