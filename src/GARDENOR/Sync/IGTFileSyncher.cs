namespace GARDENOR.Sync;

/// <summary>
/// Marks the syncers that GTFileSyncer runs (found by this interface).
/// </summary>
public interface IGTFileSyncher;

/// <summary>
/// Marks the syncers that also run when only the projects are synchronised.
/// </summary>
public interface IGTProjectSyncher;
