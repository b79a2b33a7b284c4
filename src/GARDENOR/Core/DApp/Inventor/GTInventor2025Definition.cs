/*
 * Defines the Inventor 2025 release, passing its registry version to a new GTInventorStrategy and
 * its release string to the base.
 */
using System;

namespace GARDENOR.Core.DApp.Inventor
{
  internal class GTInventor2025Definition : GTGenericInventorAppDefinition
  {
    private const string ReleaseString = "2025";
    private const string RegistryVersion = "29.0";

    public GTInventor2025Definition() : base(new GTInventorStrategy(RegistryVersion), ReleaseString)
    {
    }

    /// <summary>
    /// Two instances are always equal by type, and both get the same hash.
    /// </summary>
    public override bool Equals(object? obj)
    {
      return obj is GTInventor2025Definition;
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(ReleaseString, RegistryVersion);
    }
  }
}
