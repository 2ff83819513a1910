/*
 * Allows the Hangfire dashboard only for requests from the IPv6 loopback address or from an IP
 * address that the machine's own host name resolves to.
 */
using Hangfire.Dashboard;
using TorroRex.Common.Configuration;
using TorroRex.Services.Base;
using System;
using System.Linq;
using System.Net;

namespace TorroRex.API.Filters
{
    public class HangfireDashboardFilter : IDashboardAuthorizationFilter
    {
        private readonly ConfigurationSettings _config;

        private const string DEF_LOCAL_IP = "::1";

        public HangfireDashboardFilter(IServiceProvider serviceProvider)
        {
            _config = serviceProvider.GetConfig();
        }

        public bool Authorize(DashboardContext context)
        {
            // The host name is resolved on every dashboard request. The remote address is then
            // parsed and compared against each resolved address.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            return (context.Request.RemoteIpAddress == DEF_LOCAL_IP ||
                host.AddressList.Contains(IPAddress.Parse(context.Request.RemoteIpAddress))
                );
        }
    }
}
