/*
 * A resource filter attribute that inserts a DateTimeQueryParameterValueProviderFactory, built for
 * the given query key, ahead of the other value provider factories before model binding runs.
 */
using System;
using Microsoft.AspNetCore.Mvc.Filters;
using TorroRex.API.Helpers;

namespace TorroRex.API.Filters
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class DateTimeQueryStringAttribute : Attribute, IResourceFilter
    {
        private readonly DateTimeQueryParameterValueProviderFactory _factory;

        public DateTimeQueryStringAttribute(string key)
        {
            _factory = new DateTimeQueryParameterValueProviderFactory(key);
        }

        public void OnResourceExecuted(ResourceExecutedContext context)
        {
        }

        public void OnResourceExecuting(ResourceExecutingContext context)
        {
            // Index 0 gives this factory the first chance to supply values.
            context.ValueProviderFactories.Insert(0, _factory);
        }
    }
}
