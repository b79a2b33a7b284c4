using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace WindowsApplication1.My
{

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static bool addedHandler;

        private static MySettings defaultInstance = (MySettings)global::System.Configuration.SettingsBase.Synchronized(new MySettings());

        private static object addedHandlerLockObject = RuntimeHelpers.GetObjectValue(new object());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MySettings()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private static void AutoSaveSettings(object sender, global::System.EventArgs e)
        {
            if (global::WindowsApplication1.My.MyProject.Application.SaveMySettingsOnExit)
            {
                global::WindowsApplication1.My.MySettingsProperty.Settings.Save();
            }
        }

        public static MySettings Default
        {
            get
            {
                if (!addedHandler)
                {
                    object obj = addedHandlerLockObject;
                    ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(obj, ref lockTaken);
                        if (!addedHandler)
                        {
                            global::WindowsApplication1.My.MyProject.Application.Shutdown += AutoSaveSettings;
                            addedHandler = true;
                        }
                    }
                    finally
                    {
                        if (lockTaken) { System.Threading.Monitor.Exit(obj); }
                    }
                }
                return defaultInstance;
            }
        }
    }
}

namespace WindowsApplication1.My
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::Microsoft.VisualBasic.HideModuleName()]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
    internal sealed class MySettingsProperty
    {

        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
        internal static global::WindowsApplication1.My.MySettings Settings
        {
            get
            {
                return global::WindowsApplication1.My.MySettings.Default;
            }
        }
    }
}
