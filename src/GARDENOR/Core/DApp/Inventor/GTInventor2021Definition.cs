/*
 * Defines the Inventor 2021 release, passing its registry version to a new GTInventorStrategy and
 * its release string to the base.
 */
using System;

namespace GARDENOR.Core.DApp.Inventor
{
  internal class GTInventor2021Definition : GTGenericInventorAppDefinition
  {
    private const string ReleaseString = "2021";
    private const string RegistryVersion = "25.0";

    public GTInventor2021Definition() : base(new GTInventorStrategy(RegistryVersion), ReleaseString)
    {
    }

    /// <summary>
    /// Instances are equal by type alone, and equal instances share one hash.
    /// </summary>
    public override bool Equals(object? obj)
    {
      return obj is GTInventor2021Definition;
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(ReleaseString, RegistryVersion);
    }
  }
}
