using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace TorroRex.API.Helpers
{
    /// <summary>
    /// Binds a DateTime from a Unix timestamp in seconds (UTC), or from a date text as usual.
    /// </summary>
    public class UnixTimestampModelBinder : IModelBinder
    {
        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            var value = bindingContext.ValueProvider.GetValue(bindingContext.ModelName).FirstValue;
            if (string.IsNullOrEmpty(value))
                return Task.CompletedTask;

            bindingContext.ModelState.SetModelValue(bindingContext.ModelName, value, value);
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var seconds))
                bindingContext.Result = ModelBindingResult.Success(DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime);
            else if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date))
                bindingContext.Result = ModelBindingResult.Success(date);
            else
                bindingContext.ModelState.TryAddModelError(bindingContext.ModelName, $"'{value}' is not a date or a Unix timestamp.");
            return Task.CompletedTask;
        }
    }

    /// <summary>Gives the Unix timestamp binder for every DateTime, nullable or not.</summary>
    public class UnixTimestampModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            var type = Nullable.GetUnderlyingType(context.Metadata.ModelType) ?? context.Metadata.ModelType;
            return type == typeof(DateTime) ? new UnixTimestampModelBinder() : null;
        }
    }

    /// <summary>
    /// Sets the Unix timestamp binder on every DateTime action parameter that names no binder of its own.
    /// </summary>
    public class FromUnixTimestampConvention : IApplicationModelConvention
    {
        public void Apply(ApplicationModel application)
        {
            var parameters = application.Controllers.SelectMany(c => c.Actions).SelectMany(a => a.Parameters)
                .Where(p => (Nullable.GetUnderlyingType(p.ParameterType) ?? p.ParameterType) == typeof(DateTime));
            foreach (var parameter in parameters)
            {
                parameter.BindingInfo ??= new BindingInfo();
                parameter.BindingInfo.BinderType ??= typeof(UnixTimestampModelBinder);
            }
        }
    }
}
