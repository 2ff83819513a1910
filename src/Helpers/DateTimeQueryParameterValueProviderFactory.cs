using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Primitives;

namespace TorroRex.API.Helpers
{
    /// <summary>
    /// Gives the query value of one key with a Unix timestamp in seconds turned into a round-trip UTC
    /// date text; other keys are left to the other providers.
    /// </summary>
    public class DateTimeQueryParameterValueProviderFactory : IValueProviderFactory
    {
        private readonly string _key;

        public DateTimeQueryParameterValueProviderFactory(string key)
        {
            _key = key;
        }

        public Task CreateValueProviderAsync(ValueProviderFactoryContext context)
        {
            var value = context.ActionContext.HttpContext.Request.Query[_key];
            if (!StringValues.IsNullOrEmpty(value))
                context.ValueProviders.Insert(0, new DateTimeValueProvider(_key, value.ToString()));
            return Task.CompletedTask;
        }

        private class DateTimeValueProvider : IValueProvider
        {
            private readonly string _key;
            private readonly string _value;

            public DateTimeValueProvider(string key, string value)
            {
                _key = key;
                _value = value;
            }

            public bool ContainsPrefix(string prefix) => string.Equals(prefix, _key, StringComparison.OrdinalIgnoreCase);

            public ValueProviderResult GetValue(string key)
            {
                if (!ContainsPrefix(key))
                    return ValueProviderResult.None;
                return new ValueProviderResult(long.TryParse(_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var seconds)
                    ? DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime.ToString("o")
                    : _value, CultureInfo.InvariantCulture);
            }
        }
    }
}
