/*
 * Sends one-shot requests over a named pipe to another running instance of the app and reports
 * whether the reply signalled success. The pipe name comes from GTCommUtil.GenerateNamedPipe,
 * using the app name passed to the constructor. Each call opens a new client connection, sends one
 * GTRemoteMessage, reads one reply and then closes. Every message carries a token built from the
 * current user and domain names. Any failure, including no server answering within 100 ms, turns
 * into false rather than an exception.
 */
using NLog;
using System.IO.Pipes;

namespace GARDENOR.Comm;

public class GTCommClient
{
    public const string Conf = "conf";
    public const string Starter = "starter";
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    private readonly string _client;

    public GTCommClient(string appName)
    {
        _client = GTCommUtil.GenerateNamedPipe(appName) ?? "";
    }

    public bool InvokeAreYouThere()
    {
        return SendMessage(_client, new GTRemoteMessage(GTRemoteMessageType.AreYouThere, GTCommUtil.GenerateToken()));
    }

    public void InvokeBringToForeGround()
    {
        Logger.Info("Sending show window");
        SendMessage(_client, new GTRemoteMessage(GTRemoteMessageType.BringToForeGround, GTCommUtil.GenerateToken()));
    }

    public void InvokeStartProject(string projectName, string cmdArgs)
    {
        Logger.Info("Sending start project {0}", projectName);
        // The StartProject payload order is token, then project name, then command-line arguments.
        SendMessage(_client, new GTRemoteMessage(GTRemoteMessageType.StartProject, new List<string> { GTCommUtil.GenerateToken(), projectName, cmdArgs }));
    }

    /// <summary>
    /// This is static and always targets the "starter" pipe, whatever app name an instance was
    /// built with. Its result is discarded.
    /// </summary>
    public static void SendValidateProjectsStarter()
    {
        Logger.Info("Sending validate projects");
        try
        {
            SendMessage(GTCommUtil.GenerateNamedPipe(Starter), new GTRemoteMessage(GTRemoteMessageType.InvokeStartValidateProjects, GTCommUtil.GenerateToken()));
        }
        catch
        {
        }
    }

    private static bool SendMessage(string client, GTRemoteMessage msg)
    {
        try
        {
            using var pipeClient = new NamedPipeClientStream(".", client, PipeDirection.InOut);
            // Connect waits at most 100 ms for a listening server. If none answers it times out,
            // and the catch below turns that into false.
            pipeClient.Connect(100);

            var sender = new GTStreamSender(pipeClient);
            sender.Send(msg);
            var result = sender.Receive();
            // The return value is the reply's Result flag, so a delivered message can still yield
            // false.
            return result.Result;
        }
        catch
        {
            return false;
        }
    }
}
