/*
 * Holds sync server settings as strings; setting Server also measures a ping to it. DeterminePing
 * resets Ping to "n/a" and pings only UNC addresses, storing the round-trip time on success.
 */
using System;
using System.Net.NetworkInformation;
using Shared.Enums.SUT;

namespace Shared.Messages;

internal class GTSyncServerInfo
{
    private string _server;
    public string Hour { get; set; }

    public string Interval { get; set; }

    public string Local { get; set; }

    public string Minute { get; set; }

    public string Ping { get; set; }

    public string Server
    {
        get => _server;
        set
        {
            _server = value;
            DeterminePing();
        }
    }

    public string SyncMethod { get; set; }

    public GTSyncCronType SyncType { get; set; }

    public string TimeZone { get; set; }

    private void DeterminePing()
    {
        try
        {
            // A value that is not an absolute URI throws here, and the exception is swallowed
            // below, so Ping keeps its previous value.
            Uri localAddr = new(_server);
            string hostAddr = localAddr.Host;
            Ping = "n/a";

            // Addresses that are not UNC keep the "n/a" set just above.
            if (!localAddr.IsUnc)
            {
                return;
            }

            using Ping pingSender = new();
            // Sent synchronously, so setting Server blocks until a reply arrives or the ping times
            // out.
            PingReply reply = pingSender.Send(hostAddr); //Hostnamen oder IP möglich

            if (reply is { Status: IPStatus.Success })
            {
                Ping = reply.RoundtripTime.ToString();
            }
        }
        catch (PingException) { }
        catch
        {
            return;
        }
    }
}
