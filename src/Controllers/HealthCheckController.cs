/*
 * Answers GET api/HealthCheck with the result of the health service's check. It derives from
 * ControllerBase rather than BaseWebController and carries no SessionTokenAuthorize attribute.
 */
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using TorroRex.Entities.API.Models.HealthCheck;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class HealthCheckController : ControllerBase
    {
        private readonly IHealthService _healthService;

        public HealthCheckController(IServiceProvider service)
        {
            _healthService = service.GetHealthService();
        }

        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(HealthCheckResponse))]
        public async Task<IActionResult> Check()
        {
            // Whatever the check reports is sent with status 200. Only an exception from the call
            // produces a different status.
            var healthCheckResp = await _healthService.CheckServiceHealth();

            return Ok(healthCheckResp);
        }
    }
}
