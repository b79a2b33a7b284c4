/*
 * Empty class marked [GenerateVm]; it declares no members of its own.
 */
using PostSharp.Patterns.Model;

namespace Database.Model.Templates.Placeholder
{

  [GenerateVm]
  public class GTEmptyVm
  {
  }
}
