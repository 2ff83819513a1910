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
    public class SematiServiceHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<SematiServiceHealthCheck> _logger;
        public SematiServiceHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<SematiServiceHealthCheck>>();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            var baseUrl = _config.Semati.BaseUrl;
            string[] uri = baseUrl.Split('/', ':');
            string hostname = uri[3];
            int port = int.Parse(uri[4]);

            _logger.LogTrace("Checking semati health at {hostname}:{port}", hostname, port);
            using var client = new TcpClient();
            try
            {
                await client.ConnectAsync(hostname, port);
                _logger.LogTrace("Connection status: {status}", client.Connected);
                return (client.Connected) ?
                    HealthCheckResult.Healthy($"Connection status: {client.Connected}") :
                    HealthCheckResult.Unhealthy($"Connection status: {client.Connected}");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception during semati health check");
                return HealthCheckResult.Unhealthy($"Exception during semati health check", ex, null);
            }
        }
    }
}
