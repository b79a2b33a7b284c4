/*
 * Empty entity marked [GenerateAutoInterface]; AsInterface casts itself to T, giving null when
 * unimplemented.
 */
using PostSharp.Patterns.Model;

namespace Database.Model.Templates.Placeholder
{
  [GenerateAutoInterface]
  public class GTEmptyEntity
  {
    public T? AsInterface<T>()
      where T : class =>
      (this as T);
  }
}
