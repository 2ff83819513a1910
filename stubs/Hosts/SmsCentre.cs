// Stand-in for the operator's SMS centre: listens for SMPP connections on 127.0.0.1:2775.
using System.Net;
using System.Net.Sockets;

namespace TorroRex.Stubs.Hosts
{
    public class SmsCentre : BackgroundService
    {
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var listener = new TcpListener(IPAddress.Loopback, 2775);
            listener.Start();
            while (!stoppingToken.IsCancellationRequested)
            {
                var client = await listener.AcceptTcpClientAsync(stoppingToken);
                _ = Task.Run(async () =>
                {
                    using var _ = client;
                    var buffer = new byte[4096];
                    while (await client.GetStream().ReadAsync(buffer, stoppingToken) > 0) { }
                }, stoppingToken);
            }
        }
    }
}
