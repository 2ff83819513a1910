using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class DiskSpaceHealthCheck : IHealthCheck
    {
        #region Properties
        readonly Common.Configuration.ConfigurationSettings _config;
        readonly ILogger<DiskSpaceHealthCheck> _logger;
        #endregion

        #region Init
        public DiskSpaceHealthCheck(IServiceProvider services,

            Common.Configuration.ConfigurationSettings config)
        {
            _config = config;

            // Scoped services are unavailable in singletons, use the service provider to get what we need
            _logger = services.GetRequiredService<ILogger<DiskSpaceHealthCheck>>();
        }
        #endregion
        #region Implementation

        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            var ip = host.AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork)?.ToString();
            try
            {
                DriveInfo driveC = new DriveInfo("C");
                DriveInfo driveD = new DriveInfo("D");

                double driveCFreePercentage = 0.0;
                double driveDFreePercentage = 0.0;

                var driveCMessage = string.Empty;
                var driveDMessage = string.Empty;
                if (driveC.IsReady)
                {
                    driveCFreePercentage = (((float)driveC.AvailableFreeSpace / (float)driveC.TotalSize) * 100);
                    driveDFreePercentage = (((float)driveD.AvailableFreeSpace / (float)driveD.TotalSize) * 100);

                    driveCMessage = string.Format("Drive {0} Percentage free space: {1:0.00}%. ", driveC.Name, driveCFreePercentage);
                    driveDMessage = string.Format("Drive {0} Percentage free space: {1:0.00}%. ", driveD.Name, driveDFreePercentage);
                }
                else
                {
                    _logger.LogTrace("Checking Drive Disk Space 'C' , 'D' Drives can't access");
                }
                var data = new Dictionary<string, object>();
                data.Add("data", "C: " + driveCFreePercentage.ToString() + " | D : " + driveDFreePercentage.ToString());
                if ((100 - driveCFreePercentage) > _config.PrometheusConfig.DiskSpaceCriticalPercentage || (100 - driveDFreePercentage) > _config.PrometheusConfig.DiskSpaceCriticalPercentage)
                {
                    return HealthCheckResult.Unhealthy(driveCMessage + driveDMessage, data:data);
                }
                else
                {
                    return HealthCheckResult.Healthy(driveCMessage+ driveDMessage, data: data);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception during Disk Space health check");
                return HealthCheckResult.Unhealthy("Exception during Disk Space health check", ex);
            }
        }
        #endregion

    }
}
