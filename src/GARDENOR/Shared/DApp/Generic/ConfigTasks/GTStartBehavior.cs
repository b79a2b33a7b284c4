/*
 * Carries what GTLicensedProcess needs to start and track one program: start file, working
 * directory, licence context, process name, status to report, progress text and callback, splash
 * flag, timeout and window count. Everything except Pid is fixed at construction. The short
 * constructor leaves ProcessName null, so starting with it launches the file without tracking it.
 * It also leaves Timeout and ScreenCount at 0.
 */
using System;
using Shared.AppStatus;
using Shared.License;

namespace GARDENOR.Shared.DApp.Generic.ConfigTasks;

public class GTStartBehavior<Lc> where Lc : GTAbstractLicenseContext
{
    #region Fields

    /// <summary>
    /// May be null; SendProgressMessage then does nothing.
    /// </summary>
    private readonly Action<string> _sendProgressMessage;
    internal readonly string StartBatchFile;
    internal readonly string WorkingDir;

    #endregion

    #region Properties

    /// <summary>
    /// GTAppStates.DoNotSend stops GTLicensedProcess from sending this status after the launch.
    /// </summary>
    internal GTAppStates FoundStatus { get; }

    internal Lc LicenseContext { get; }

    public long Pid { get; set; }

    /// <summary>
    /// Null means the started program is not looked up or registered with the licence context.
    /// </summary>
    internal string ProcessName { get; }

    internal string ProgressMessage { get; }

    /// <summary>
    /// The splash wait ends once the new process has more windows than this, so the default 1 needs
    /// two windows.
    /// </summary>
    internal int ScreenCount { get; }

    /// <summary>
    /// Milliseconds. It is divided by 200 for the process poll and by 100 for the window poll, so
    /// 50000 gives 250 and 500 passes.
    /// </summary>
    internal int Timeout { get; }

    internal bool WaitForSplashScreen { get; }

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///     Default constructor
    /// </summary>
    /// <param name="licenseContext">licenseContext</param>
    /// <param name="workingDir">workingDir</param>
    /// <param name="startBatchFile">startBatchFile</param>
    /// <param name="foundStatus">foundStatus</param>
    /// <param name="processName">processName</param>
    public GTStartBehavior(long pid, Lc licenseContext, string workingDir, string startBatchFile,
        string processName, GTAppStates foundStatus, string progressMessage,
        Action<string> sendProgressMessage, bool waitForSplashScreen = false, int timeout = 50000,
        int screenCount = 1)
        : this(licenseContext, workingDir, startBatchFile)
    {
        Pid = pid;
        ProcessName = processName;
        FoundStatus = foundStatus;
        ProgressMessage = progressMessage;
        _sendProgressMessage = sendProgressMessage;
        WaitForSplashScreen = waitForSplashScreen;
        Timeout = timeout;
        ScreenCount = screenCount;
    }

    /// <param name="licenseContext">licenseContext</param>
    /// <param name="workingDir">working directory</param>
    /// <param name="startBatchFile">start file</param>
    public GTStartBehavior(Lc licenseContext, string workingDir, string startBatchFile)
    {
        LicenseContext = licenseContext;
        WorkingDir = workingDir;
        StartBatchFile = startBatchFile;
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    ///     Sends a Message to the UI
    /// </summary>
    public void SendProgressMessage(string msg)
    {
        _sendProgressMessage?.Invoke(msg);
    }

    #endregion
}
