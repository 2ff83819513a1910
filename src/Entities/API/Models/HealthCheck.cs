using System.Collections.Generic;

namespace TorroRex.Entities.API.Models.HealthCheck
{
    public class ServiceHealthCheckResult
    {
        public string Name { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }
        public IReadOnlyDictionary<string, object> Data { get; set; }

        public ServiceHealthCheckResult(string name, string status, string description, IReadOnlyDictionary<string, object> data)
        {
            Name = name;
            Status = status;
            Description = description;
            Data = data;
        }
    }

    public class HealthCheckResponse
    {
        public string Status { get; set; }
        public List<ServiceHealthCheckResult> Results { get; set; }
    }
}
