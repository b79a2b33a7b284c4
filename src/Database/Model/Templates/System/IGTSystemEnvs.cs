namespace Database.Model.Templates.System;

/// <summary>
/// Settings of one product, merged along the unit tree and kept per interface by the environment handler.
/// </summary>
public interface IGTSystemEnvs;
