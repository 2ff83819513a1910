using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using TorroRex.API.Extensions;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;

namespace TorroRex.API.Attributes
{
    /// <summary>
    /// Admits a partner whose X-Api-Key header holds the key from the settings; anything else is
    /// refused with 401. Used as a service filter.
    /// </summary>
    public abstract class ApiKeyAttribute : Attribute, IAuthorizationFilter
    {
        private readonly string _key;

        protected ApiKeyAttribute(string key)
        {
            _key = key;
        }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            var request = context.HttpContext.Request;
            if (string.IsNullOrEmpty(_key) || request.Headers["X-Api-Key"] != _key)
                context.Result = new UnauthorizedObjectResult(new ErrorResponseModelDTO(KSAExceptionCode.General.Unauthorized, request.GetClientLanguage()));
        }
    }

    /// <summary>The event portal's key (PortalEvent:Key).</summary>
    public class PortalEventKeyAttribute : ApiKeyAttribute
    {
        public PortalEventKeyAttribute(ConfigurationSettings config) : base(config.PortalEvent.Key)
        {
        }
    }

    /// <summary>The CMS's key for the ad events (Adjust:Key).</summary>
    public class AdjustEventKeyAttribute : ApiKeyAttribute
    {
        public AdjustEventKeyAttribute(ConfigurationSettings config) : base(config.Adjust.Key)
        {
        }
    }
}
