/*
 * Parses the process command line into app states sent through GTMessenger: exactly one of Admin,
 * Worker or Starter, always with Gui, plus Debug when its flag is present. Init must run before
 * AppStatus or the parsed CmdArgs are used, because it creates both. It may then block its caller
 * for a restart delay.
 */
using System;
using System.Threading;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Context;

public class GTAppContext
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    private GTAppStatusHandler _appStatus;

    public GTAppStatusHandler AppStatus => _appStatus;

    public GTCmdArgHandler CmdArgs => CmdArgsField;

    protected GTCmdArgHandler CmdArgsField = new GTCmdArgHandler();


    public void Init()
    {
        _appStatus = new GTAppStatusHandler();
        CmdArgsField = new GTCmdArgHandler();
        CmdArgs.CreateCommandLineArgs(Environment.GetCommandLineArgs());
        var delay = CmdArgs.GetCmdArg("gardenor:restartDelay");

        // Admin is checked first, so a command line that has both the admin and the worker flag
        // starts as Admin.
        if (CmdArgs.ContainsKey("gardenor:admin"))
        {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Admin));
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Gui));
        }
        else if (CmdArgs.ContainsKey("gardenor:worker"))
        {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Worker));
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Gui));
        }
        else
        {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Starter));
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Gui));
        }

        if (CmdArgs.ContainsKey("gardenor:debug"))
        {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Debug));
        }


        // Sleeps on the calling thread for "gardenor:restartDelay" milliseconds. A value that does not
        // parse as an integer sleeps 1000 ms instead.
        if (!delay.IsEmpty())
            try
            {
                Logger.Info("Delay start {0}", delay);

                // A value of "250" sleeps 250 ms. Negative values other than -1 make Thread.Sleep
                // throw, which also lands in the 1000 ms fallback.
                Thread.Sleep(int.Parse(delay));
            }
            catch
            {
                Thread.Sleep(1000);
            }
    }
}
