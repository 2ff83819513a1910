using Dapper;
using Npgsql;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
  
    public class DatabaseSessionHealthCheck : IHealthCheck
    {
        #region Properties
        readonly Common.Configuration.ConfigurationSettings _config;
        readonly ILogger<DatabaseSessionHealthCheck> _logger;
        #endregion

        #region Init
        public DatabaseSessionHealthCheck(IServiceProvider services,

            Common.Configuration.ConfigurationSettings config)
        {
            _config = config;

            // Scoped services are unavailable in singletons, use the service provider to get what we need
            _logger = services.GetRequiredService<ILogger<DatabaseSessionHealthCheck>>();
        }
        #endregion
        #region Implementation

        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            _logger.LogTrace("Checking Database Sessions Numbers");
            bool isUnhealthy = false;
            try
            {

                using (NpgsqlConnection connection = new NpgsqlConnection(_config.ConnectionStrings.DefaultConnection))
                {
                    try
                    {
                        if (connection.State != ConnectionState.Open)
                        {
                            connection.Open();
                        }

                        var sessions =
                            await connection.QueryAsync<DatabaseSession>(@"
                            select  client_hostname as HostName  , count(*) Count ,state as Status  FROM  pg_stat_activity where state like '%idle%'
                            group by client_hostname , state
                        ", commandTimeout: 20);
                        if (sessions == null)
                            return HealthCheckResult.Unhealthy();

                        isUnhealthy = sessions.Any(x => x.Count > _config.PrometheusConfig.OrdersChackNumbers);


                    }
                    finally
                    {
                        if (connection != null && connection.State != ConnectionState.Closed)
                        {
                            connection.Close();
                            connection.Dispose();
                        }
                    }

                    if (!isUnhealthy)
                    {
                        return HealthCheckResult.Healthy();
                    }
                    else
                    {
                        return HealthCheckResult.Unhealthy();
                    }

                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception during Database Sessions Numbers health check");
                return HealthCheckResult.Unhealthy("Exception during Database Sessions Numbers health check", ex);
            }
        }
        #endregion

        private class DatabaseSession {
            public int Count { get; set; }
            public string HostName { get; set; }
            public string Status { get; set; }
        }
    }
}
