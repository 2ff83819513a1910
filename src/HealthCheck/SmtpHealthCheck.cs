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
    public class SmtpHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<SmtpHealthCheck> _logger;
        public SmtpHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<SmtpHealthCheck>>();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            var hostname = _config.Email.SmtpHost;
            var port = _config.Email.SmtpPort;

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
                _logger.LogError(ex, $"Exception during smtp health check");
                return HealthCheckResult.Unhealthy($"Exception during smtp health check", ex, null);
            }
        }
    }
}
