using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class EtisalHealthCheck : IHealthCheck
    {
        #region Properties
        readonly ILogger<EtisalHealthCheck> _logger;
        readonly Common.Configuration.ConfigurationSettings _config;
        #endregion

        #region Init
        public EtisalHealthCheck(IServiceProvider services, Common.Configuration.ConfigurationSettings config)
        {
            // Scoped services are unavailable in singletons, use the service provider to get what we need
            _logger = services.GetRequiredService<ILogger<EtisalHealthCheck>>();
            _config = config;

        }
        #endregion
        #region Implementation

        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            String urlString = _config.EtisalTroubleTickets.URL;
            var result = urlString.Split(new char[] { '/', ':' });
            var hostname = result[3];
            int port = 80;
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    await client.ConnectAsync(hostname, port);

                    if (client.Connected)
                    {
                        return HealthCheckResult.Healthy($"Connection at {hostname}:{port} status : {client.Connected}");
                    }
                    else
                    {
                        return HealthCheckResult.Unhealthy($"Connection at {hostname}:{port} status : {client.Connected}");
                    }

                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Exception during etisal health check");
                    return HealthCheckResult.Unhealthy("Exception during etisal health check", ex);
                }
            }
        }
        #endregion
    }
}
