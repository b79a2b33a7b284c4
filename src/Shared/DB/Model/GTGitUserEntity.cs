/*
 * Maps a TblGitUser row with user name, email, password and comment. It does not override Equals,
 * so instances are equal only when they are the same object.
 */
#region Using Directives

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#endregion

namespace Shared.DB.Model
{
    [Table("TblGitUser")]
    public sealed class GTGitUserEntity
    {
        public string Comment { get; set; }

        public string Email { get; set; }

        [Key]
        public long IntId { get; set; }

        public string Password { get; set; }

        public string UserName { get; set; }
    }
}
