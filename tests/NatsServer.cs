using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using NATS.Net;

namespace Welvitec.Tests;

/// <summary>
/// The real nats-server, started as a child on 127.0.0.1 and a free port, ended by its process id.
/// </summary>
internal sealed class NatsServer : IDisposable
{
    private readonly Process process;

    public NatsServer()
    {
        Port = FreePort();
        process = Process.Start("nats-server", $"-a 127.0.0.1 -p {Port}");
        var until = DateTime.Now.AddSeconds(10);
        while (!Accepts(Port) && DateTime.Now < until) Thread.Sleep(50);
    }

    public int Port { get; }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Answers each request on bwp.discover with the given text, as a device does.
    /// </summary>
    public async Task<IAsyncDisposable> Respond(string reply)
    {
        var client = new NatsClient($"127.0.0.1:{Port}");
        var subscription = await client.Connection.SubscribeCoreAsync<string>("bwp.discover");
        _ = Task.Run(async () =>
        {
            await foreach (var message in subscription.Msgs.ReadAllAsync()) await message.ReplyAsync(reply);
        });
        return client;
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }

    private static bool Accepts(int port)
    {
        try
        {
            using var client = new TcpClient("127.0.0.1", port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
