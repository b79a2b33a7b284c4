/*
 * Empty class marked [GenerateDto]; it declares no members of its own.
 */
using PostSharp.Patterns.Model;

namespace Database.Model.Templates.Placeholder
{

  [GenerateDto]
  public class GTEmptyDto
  {
  }
}
