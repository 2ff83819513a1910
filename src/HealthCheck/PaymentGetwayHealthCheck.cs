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
    public class PaymentGetwayHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<PaymentGetwayHealthCheck> _logger;
        public PaymentGetwayHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<PaymentGetwayHealthCheck>>();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            var baseUrl = _config.HyperPayConfig.BaseUrl;
            string[] uri = baseUrl.Split('/', ':');
            string hostname = uri[3];
            int port = int.Parse(uri[4]);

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
                _logger.LogError(ex, $"Exception during Payment Getway Health Check");
                return HealthCheckResult.Unhealthy($"Exception during Payment Getway Health Check", ex, null);
            }
        }
    }
}
