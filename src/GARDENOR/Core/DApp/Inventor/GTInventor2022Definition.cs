/*
 * Defines the Inventor 2022 release, giving a new GTInventorStrategy its registry version and the
 * base its release string.
 */
using System;

namespace GARDENOR.Core.DApp.Inventor
{
  internal class GTInventor2022Definition : GTGenericInventorAppDefinition
  {
    private const string ReleaseString = "2022";
    private const string RegistryVersion = "26.0";

    public GTInventor2022Definition() : base(new GTInventorStrategy(RegistryVersion), ReleaseString)
    {
    }

    /// <summary>
    /// Equality depends on the type only; the hash combines both constants, so equal instances
    /// match.
    /// </summary>
    public override bool Equals(object? obj)
    {
      return obj is GTInventor2022Definition;
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(ReleaseString, RegistryVersion);
    }
  }
}
