using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Extensions;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Controllers.Base
{
    /// <summary>The base of the admin portal's controllers.</summary>
    [ApiController]
    public abstract class BaseWebController : BaseController
    {
        public BaseWebController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
        }

        [NonAction]
        public int? GetCurrentUserId()
        {
            return Request.GetCurrentUserSessionToken()?.UserId;
        }

        [NonAction]
        public ServiceLanguage GetClientLanguage()
        {
            return Request.GetClientLanguage();
        }

        /// <summary>An xlsx workbook of the rows, one column per property, sent as name.xlsx.</summary>
        [NonAction]
        public IActionResult ToXls<T>(IEnumerable<T> rows, string name) =>
            File(Common.Helpers.ExcelWriter.Write(rows, name), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", name + ".xlsx");
    }
}
