namespace Shared.DApp.Interfaces;

/// <summary>
/// Ids handed to auto projects; reset before every project build.
/// </summary>
public sealed class GTAutoProjectIds
{
    private static readonly GTAutoProjectIds Instance = new();
    private long _lastId;

    private GTAutoProjectIds()
    {
    }

    public static GTAutoProjectIds GetInstance() => Instance;

    public void Reset() => Interlocked.Exchange(ref _lastId, 0);

    /// <summary>
    /// The next id of this build: 1 after a reset, then counting up; safe for builders that run in parallel.
    /// </summary>
    public long NextId() => Interlocked.Increment(ref _lastId);
}
