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

                double drivevC_Percentage = 0.0;
                double drivevD_Percentage = 0.0;

                var drivevC = string.Empty;
                var drivevD = string.Empty;
                if (driveC.IsReady)
                {
                    drivevC_Percentage = (((float)driveC.AvailableFreeSpace / (float)driveC.TotalSize) * 100);
                    drivevD_Percentage = (((float)driveD.AvailableFreeSpace / (float)driveD.TotalSize) * 100);

                    drivevC = string.Format("Drive {0} Percentage free space: {1:0.00}%. ", driveC.Name, drivevC_Percentage);
                    drivevD = string.Format("Drive {0} Percentage free space: {1:0.00}%. ", driveD.Name, drivevD_Percentage);
                }
                else
                {
                    _logger.LogTrace("Checking Drive Disk Space 'C' , 'D' Drives can't access");
                }
                var data = new Dictionary<string, object>();
                data.Add("data", "C: " + drivevC_Percentage.ToString() + " | D : " + drivevD_Percentage.ToString());
                if ((100 - drivevC_Percentage) > _config.PrometheusConfig.DiskSpaceCriticalPercentage || (100 - drivevD_Percentage) > _config.PrometheusConfig.DiskSpaceCriticalPercentage)
                {
                    return HealthCheckResult.Unhealthy(drivevC + drivevD, data:data);
                }
                else
                {
                    return HealthCheckResult.Healthy(drivevC+ drivevD, data: data);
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
