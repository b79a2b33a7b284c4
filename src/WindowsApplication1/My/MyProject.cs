/*
 * Starts the program: Main turns on visual styles, runs Form1 until it closes, then raises
 * Shutdown on the shared MyApplication. MyForms keeps one Form2 and hands it out on each read.
 */
using System;

namespace WindowsApplication1.My
{
    internal static class MyProject
    {
        internal static MyApplication Application { get; } = new MyApplication();

        internal static MyForms Forms { get; } = new MyForms();

        [STAThread]
        private static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new Form1());
            // Runs only after Run has returned, that is once Form1 has closed, so Shutdown
            // handlers fire after the window is gone.
            Application.OnShutdown();
        }

        internal sealed class MyApplication
        {
            internal bool SaveMySettingsOnExit { get; set; } = true;

            internal event EventHandler Shutdown;

            internal void OnShutdown()
            {
                Shutdown?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// VB default instances: a form is made on first use and made again once it has been disposed.
        /// </summary>
        internal sealed class MyForms
        {
            /// <summary>
            /// Null until Form2 is first read; it is replaced by a new form after the old one is
            /// disposed.
            /// </summary>
            private Form2 m_Form2;

            internal Form2 Form2
            {
                get
                {
                    if (m_Form2 == null || m_Form2.IsDisposed)
                    {
                        m_Form2 = new Form2();
                    }
                    return m_Form2;
                }
            }
        }
    }
}
