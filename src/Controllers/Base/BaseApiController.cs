/*
 * Base for JSON API controllers: Consumes restricts accepted request bodies to application/json,
 * and the constructor only forwards to BaseController.
 */
using System;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

namespace TorroRex.API.Controllers.Base
{
    [Consumes("application/json")]
    public class BaseApiController : BaseController
    {
        public BaseApiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
        }
    }
}
