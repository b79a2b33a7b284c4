namespace Database.Model.Templates.System;

/// <summary>
/// Settings of the applications started as auto projects; they carry only the standard settings.
/// </summary>
public interface IGTAutoProjectSystemEnvs : IGTHasStandardSystemEnvs, IGTHasDefaults<IGTAutoProjectSystemEnvs>, IGTHasIdentifier, IGTSystemEnvs;
