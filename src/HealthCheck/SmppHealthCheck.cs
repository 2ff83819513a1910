using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using TorroRex.Common.Configuration;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class SmppHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<SmppHealthCheck> _logger;
        public SmppHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<SmppHealthCheck>>();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            var hostname = _config.Smpp.IP;
            var port = _config.Smpp.Port;

            using var client = new TcpClient();
            try
            {
                await client.ConnectAsync(hostname, port);
                return (client.Connected) ?
                 HealthCheckResult.Healthy($"Connection at {hostname}:{port} status : {client.Connected}") :
                 HealthCheckResult.Unhealthy($"Connection at {hostname}:{port} status : {client.Connected}");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception during smpp health check");
                return HealthCheckResult.Unhealthy($"Exception during smpp health check", ex, null);
            }
        }
    }
}
