/*
 * Serves any enum from the loaded assemblies as a localized list of id, label and name, picked by
 * its type name in the name query parameter. A lazily built, case-insensitive map from enum simple
 * name to type is shared by all requests. Get looks the name up, trims AbsherPersonType when a
 * configuration flag is set, and projects each value into IdLabelValueDto with an Arabic, English
 * or fallback description label.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.Enums;
using TorroRex.Entities.Enums.AbsherSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using TorroRex.Common.Constants;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/lookup")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileLookUpController : BaseAppController
    {
        public MobileLookUpController(IServiceProvider services, IMemoryCache cache) : base(services, cache) { }

        /// <summary>
        /// Built once, on first access, from the assemblies loaded at that moment, so assemblies
        /// loaded later are not scanned; Lazy's default thread-safety mode makes concurrent first
        /// requests share one dictionary.
        /// </summary>
        private static readonly Lazy<Dictionary<string, Type>> _enumTypeCache =
            new Lazy<Dictionary<string, Type>>(() =>
            {
                var cache = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }

                    foreach (var t in types)
                    {
                        // Only the first enum found for a simple name is kept, so same-named enums
                        // in different namespaces, or names differing only in case, resolve to
                        // whichever was scanned first.
                        if (t.IsEnum && !cache.ContainsKey(t.Name))
                            cache[t.Name] = t;
                    }
                }
                return cache;
            });

        [HttpGet]
        [AllowAnonymous]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(List<IdLabelValueDto>))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public ActionResult<List<IdLabelValueDto>> Get([FromQuery] string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return BadRequest(new ErrorResponseModelDTO { Message = "Lookup name is required." });

            // The lookup ignores case, so name=absherpersontype finds AbsherPersonType; an unknown
            // name gets a 400 with the name echoed back.
            if (!_enumTypeCache.Value.TryGetValue(name, out var enumType))
                return BadRequest(new ErrorResponseModelDTO { Message = $"Unknown lookup name: {name}" });

            // Enum.GetValues lists members in order of their underlying values, so the output
            // follows value order rather than declaration order.
            var allValues = Enum.GetValues(enumType).Cast<Enum>();

            // Hide unsupported person types when Absher visitors are disabled.
            if (enumType == typeof(AbsherPersonType) && General.DisableAbsherVisitors)
            {
                // Only these two members survive the filter, and they keep their relative order
                // from GetValues.
                allValues = allValues.Where(e =>
                    e.Equals(AbsherPersonType.ResidentOrNationalId) ||
                    e.Equals(AbsherPersonType.Citizen));
            }

            var isArabic = GetClientLanguage() == ServiceLanguage.Arabic;
            var list = allValues
                .Select(e =>
                {
                    var desc = e.GetDescriptionDTO();
                    // For an Arabic client with desc.Arabic set, the label is the Arabic text;
                    // otherwise desc.English if non-empty; otherwise GetDescription. A non-Arabic
                    // client never sees the Arabic text, even when English is empty.
                    var label = isArabic && !string.IsNullOrEmpty(desc.Arabic)
                                    ? desc.Arabic
                                    : !string.IsNullOrEmpty(desc.English)
                                        ? desc.English
                                        : e.GetDescription();
                    // Id is the member's numeric value from Convert.ToInt32, and the last field is
                    // its identifier, e.g. Citizen.
                    return new IdLabelValueDto(Convert.ToInt32(e), label, e.ToString());
                })
                .ToList();

            return Ok(list);
        }
    }
}
