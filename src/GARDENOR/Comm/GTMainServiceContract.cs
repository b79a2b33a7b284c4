/*
 * Dispatches GTRemoteMessage requests to handlers and writes each handler's bool outcome into
 * msg.Result. The handlers act by sending messages through GTMessenger, either directly or via
 * GTDispatcherHelper.CheckBeginInvokeOnUI. Where a check is needed, they compare the message token
 * with GTCommUtil.GenerateToken.
 */
using System;
using GARDENOR.Shared.DApp.Generic;
using Shared.Messages.Impl;
using NLog;
using Newtonsoft.Json.Linq;
using Shared.Messages;
using Shared.Threading;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;

namespace GARDENOR.Comm
{
    public static class GTMainServiceContract
    {
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(App).ToString());

        public static void DoWork(GTRemoteMessage msg)
        {
            // Message types without a case leave Result unchanged.
            switch (msg.MessageType)
            {
                case GTRemoteMessageType.BringToForeGround:
                    msg.Result = BringToForeGround();
                    break;
                case GTRemoteMessageType.AreYouThere:
                    msg.Result = AreYouThere(msg.Token);
                    break;
                case GTRemoteMessageType.StartProject:
                    // The payload is read as a string list. Entries 1 and 2 become the project
                    // name and arguments, entry 0 is not used, and fewer than three entries
                    // throws.
                    List<string> strings = JArray.FromObject(msg.Payload).ToObject<List<string>>();
                    msg.Result = StartProject(msg.Token, strings[1],
                        strings[2]);
                    break;
                case GTRemoteMessageType.InvokeStartValidateProjects:
                    msg.Result = InvokeStartValidateProjects();
                    break;
            }
        }

        private static bool AreYouThere(string token)
        {
            // True only when the locally generated token equals the one carried in the message.
            return string.Equals(GTCommUtil.GenerateToken(), token);
        }

        private static bool BringToForeGround()
        {
            Logger.Info("Received command: Show Window");
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => GTMessenger.Send<GTWindowStateMessage>());
            return true;
        }

        private static bool InvokeStartValidateProjects()
        {
            Logger.Info("Received command: Validate Projects");
            SendDatabaseSelected();
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                GTMessenger.Send(new GTWindowStateMessage(WindowState.Minimized));
            });
            return true;
        }

        private static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with an underscore, so
        /// "a/b" becomes "a_b".
        /// </summary>
        private static string Secure(string name)
        {
            string result = name;
            foreach (char c in InvalidFileNameChars)
            {
                result = result.Replace(c, '_');
            }

            return result;
        }

        private static void SendDatabaseSelected()
        {
            try
            {
                // Waits 300 ms and sends GTLoadProjectsMessage. If that throws, it tries once more
                // after another 300 ms and swallows a second failure.
                Thread.Sleep(300);
                GTMessenger.Send<GTLoadProjectsMessage>();
            }
            catch
            {
                try
                {
                    Thread.Sleep(300);
                    GTMessenger.Send<GTLoadProjectsMessage>();
                }
                catch
                {
                }
            }
        }

        private static bool StartProject(string token, string name, string cmdArgs)
        {
            // A missing or mismatched token ends the call without sending anything, yet Result is
            // still set to true.
            if (string.IsNullOrEmpty(token) || !string.Equals(GTCommUtil.GenerateToken(), token))
            {
                return true;
            }


            // The name is cleaned before it is logged and sent with the start message.
            name = Secure(name);
            Logger.Info("Received command: Start project {0} with arguments {1}", name, cmdArgs);
            GTMessenger.Send(new GTStartProjectMessage(name, cmdArgs));
            return true;
        }
    }
}
