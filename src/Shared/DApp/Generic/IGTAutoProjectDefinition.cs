namespace Shared.DApp.Generic;

/// <summary>
/// Definition of an application whose project is made in code ("auto project") rather than read from sut.db.
/// </summary>
public interface IGTAutoProjectDefinition : IGTAppDefinition
{
}
