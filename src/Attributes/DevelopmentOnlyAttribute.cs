/*
 * Resource filter attribute that blocks a decorated action in production. Before model binding and
 * the action run, it reads ConfigurationSettings through IOptions from the request's service
 * provider and throws a KSAException when the General section reports production.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;

namespace TorroRex.API.Attributes
{
    /// <summary>
    /// An attribute used to block requests to the decorated action if it is in production mode
    /// </summary>
    public class DevelopmentOnlyAttribute : Attribute, IResourceFilter
    {
        public void OnResourceExecuting(ResourceExecutingContext context)
        {
            var configurationSettings = context.HttpContext.RequestServices.GetService<IOptions<ConfigurationSettings>>().Value;

            // Throwing stops the request before the action runs; outside production the filter
            // lets it through unchanged, and OnResourceExecuted adds nothing afterwards.
            if (configurationSettings.General.IsProduction())
                throw new KSAException(KSAExceptionCode.General.DevelopmentOnlyServicesException);
        }

        public void OnResourceExecuted(ResourceExecutedContext context)
        {
        }
    }
}
