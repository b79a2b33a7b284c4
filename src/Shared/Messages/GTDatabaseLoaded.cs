using System;
using GARDENOR;
using GARDENOR.Context;
using JetBrains.Annotations;

namespace Shared.Messages;

[UsedImplicitly]
public class GTDatabaseLoaded
{
    /// <summary>
    /// Globals are resolved lazily, only on the first read of Globals.
    /// </summary>
    private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

    public Action Callback { get; private set; }

    // This indicates a complete refresh
    // A database may also be loaded while syncing or a change appears
    // where a db refresh is necessary
    public bool CompleteRefresh { get; set; }

    public string DbPath { get; }
    private GTGlobals Globals => _globalsLazy.Value;

    public int Throttle { get; }

    public GTDatabaseLoaded(
        string dbPath,
        bool completeRefresh,
        int throttle = 0,
        Action callback = null
    )
    {
        // False marks a partial load; Throttle defaults to 0 and the callback to null.
        CompleteRefresh = completeRefresh;

        Callback = callback;
        DbPath = dbPath;
        Throttle = throttle;
    }

    /// <summary>
    /// Clears the callback after invoking it, so it runs once even with several recipients.
    /// </summary>
    public void InvokeCallback()
    {
        Callback?.Invoke();
        Callback = null;
    }
}
