/*
 * Holds one process-wide dependency container and exposes some of its services as static
 * properties. The static constructor builds the container on first use of any static member. Every
 * context is registered as a singleton, so each property returns the same instance on every read,
 * created on first request. GTLazyLoadContext gives other classes Lazy handles to the remaining
 * contexts. That way one context can reach another without forcing its construction until .Value
 * is read.
 */
using System;
using GARDENOR.Context;
using GARDENOR.Core.DApp;
using GARDENOR.Shared.DApp;
using GARDENOR.ValidationContext;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.DApp;
using Shared.DB.Enums;

namespace GARDENOR.Context;

public class GTContextProvider
{
    private static readonly ServiceProvider Sp;

    public static GTAppDefinitionBuilder AppBuilder=>Sp.GetService<GTAppDefinitionBuilder>();
    public static GTAppContext AppContext=>Sp.GetService<GTAppContext>();
    public static MainWindow MainWindow=>Sp.GetService<MainWindow>();

    public static GTLazyLoadContext LazyLoadContext=>Sp.GetService<GTLazyLoadContext>();

    public static GTProjectLifeCycleManager LifecycleManager=>Sp.GetService<GTProjectLifeCycleManager>();

    public static GTProjectBuilder ProjectBuilder=>Sp.GetService<GTProjectBuilder>();

    static GTContextProvider()
    {
        var col = new ServiceCollection();
        col.AddSingleton<GTAppContext>();
        col.AddSingleton<GTValidationContext>();
        col.AddSingleton<GTGlobals>();
        col.AddSingleton<GTSystemEnvHandler>();
        col.AddSingleton<GTUserContext>();
        col.AddSingleton<GTSyncContext>();
        col.AddSingleton<GTUserDatabaseContext>();
        col.AddSingleton<GTSutDatabaseContext>();
        col.AddSingleton<MainWindow>();
        col.AddSingleton<GTStarterContext>();
        col.AddSingleton<GTProjectBuilder>();
        col.AddSingleton<GTAppDefinitionBuilder>();
        col.AddSingleton<GTProjectLifeCycleManager>();
        // Registered as scoped but only resolved from the root provider here, so one instance is
        // shared for the container's lifetime. Each Lazy resolves its singleton on the first
        // .Value read.
        col.AddScoped<GTLazyLoadContext>(sp => new GTLazyLoadContext(
            new Lazy<GTGlobals>(() => sp.GetService<GTGlobals>()),
            new Lazy<GTSyncContext>(() => sp.GetService<GTSyncContext>()),
            new Lazy<GTSutDatabaseContext>(() => sp.GetService<GTSutDatabaseContext>()),
            new Lazy<GTStarterContext>(() => sp.GetService<GTStarterContext>()),
            new Lazy<GTUserContext>(() => sp.GetService<GTUserContext>()),
            new Lazy<GTValidationContext>(() => sp.GetService<GTValidationContext>()),
            new Lazy<GTSystemEnvHandler>(() => sp.GetService<GTSystemEnvHandler>()),
            new Lazy<GTUserDatabaseContext>(() => sp.GetService<GTUserDatabaseContext>())));

        Sp = col.BuildServiceProvider();
    }
}
