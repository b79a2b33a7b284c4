/*
 * Gives entity equality by Id: Equals and GetHashCode both read Id through AsInterface, so equal
 * objects hash alike.
 */
using PostSharp.Patterns.Model;

using Database.Model.Templates.System;
using Database.Model.System;

namespace Database.Model
{
  [GTFreestyleSystemEnvsAspect]
  [GenerateAutoInterface, GenerateDtoInterfaces]
  public sealed partial class GTTblFreeStyleSystemEnvs : IGTFreestyleSystemEnvs
  {

    public override bool Equals(object? obj)
    {
      // Null or any object not implementing IGTStandardSystemEnvs is never equal.
      if (obj is not IGTStandardSystemEnvs item)
        return false;

      return this.AsInterface().Id == item.Id;
    }

    public override int GetHashCode()
    {
      return this.AsInterface().Id.GetHashCode();
    }
  }

}
