/*
 * Carries one user record's id, name, email, password and comment as plain settable properties,
 * with no logic.
 */
namespace Shared.DB.DTO {
  public class GTGitUserDTO {
    public string Comment { get; set; }
    public string Email { get; set; }
    public long IntId { get; set; }
    public string Password { get; set; }
    public string UserName { get; set; }
  }
}
