namespace Database.Model.Templates.System;

/// <summary>
/// FreeStyle settings; they carry only the standard settings.
/// </summary>
public interface IGTFreestyleSystemEnvs : IGTHasStandardSystemEnvs, IGTHasDefaults<IGTFreestyleSystemEnvs>, IGTHasIdentifier, IGTSystemEnvs;
