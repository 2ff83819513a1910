/*
 * Exposes the mobile app's trouble-ticket operations over HTTP and passes each one straight to the
 * Etisal Huawei trouble-ticket service held in a single field. Every action reads the caller's
 * context from the base controller (language, client id and, for ticket creation, device type),
 * awaits the service, and wraps its result in a 200 response without inspecting or reshaping it.
 * Creation, listing and detail routes fall under the class-level mobile-app session token
 * attribute. The lookup routes for request types, line types, main and sub requests and 330330
 * reports also carry AllowAnonymous and AllowReadOnly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Resources;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.EtisalModels.CreateTT;
using TorroRex.Entities.API.Models.EtisalModels.GetAllTTByNumber;
using TorroRex.Entities.API.Models.EtisalModels.GetAllTTPaths;
using TorroRex.Entities.API.Models.EtisalModels.GetTTByID;
using TorroRex.Entities.API.Models.EtisalModels;
using TorroRex.Entities.API.Models.TCC;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    /// <summary>
    /// etisal Trouble Tickets Huawei API
    /// </summary>
    [Route("api/mobile/v1/huawei/etisalTroubleTickets")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileEtisalTroubleTicketsHuaweiController : BaseAppController
    {
        /// <summary>
        /// Set once in the constructor and used by every action; the controller keeps no other
        /// state of its own.
        /// </summary>
        private readonly IEtisalTroubleTicketsHuaweiService _troubleTicketsHuaweiService;

        public MobileEtisalTroubleTicketsHuaweiController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            // Pulled from the service provider through an extension method rather than taken as
            // its own constructor parameter, so it is resolved when each controller instance is
            // built.
            _troubleTicketsHuaweiService = services.GetEtisalTroubleTicketsHuaweiService();
        }

        [HttpPost]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MobileCreateTTDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateTroubleTicket([FromBody] CreateEtisalTroubleTicketRequest request)
        {
            // The service receives language, client id and device type read from the request
            // context alongside the bound body, so these three values do not depend on anything
            // the body carries.
            var response = await _troubleTicketsHuaweiService.CreateTroubleTicket(request, GetClientLanguage(), GetCurrentClientId(), GetClientDeviceType());
            return Ok(response);
        }



        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<MobileGetAllTTByNumberDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryTroubleTicketList([FromQuery] MobileTroubleTicketsParameters parameters)
        {
            // The query string is bound into MobileTroubleTicketsParameters and forwarded with the
            // current client id; unlike creation, no device type is sent.
            var response = await _troubleTicketsHuaweiService.QueryTroubleTicketList(parameters, GetClientLanguage(), GetCurrentClientId());
            return Ok(response);
        }

        /// <summary>
        /// Attribute routing ranks literal segments such as requestTypes above this {id} template,
        /// so those named GET routes are not captured here. A non-numeric id fails binding, which
        /// leaves id at 0 and records a model-state error.
        /// </summary>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MobileGetTTByIDDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryTroubleTicketDetails(long id)
        {
            // The long id is forwarded as bound, together with language and client id.
            var response = await _troubleTicketsHuaweiService.QueryTroubleTicketDetails(id, GetClientLanguage(), GetCurrentClientId());
            return Ok(response);
        }

        /// <summary>
        /// This route creates a ticket but takes no body and no parameters.
        /// </summary>
        [HttpGet("createDeleteMyLineTroubleTicket")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MobileCreateTTDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateDeleteMyLineTroubleTicket()
        {
            // Everything the service gets comes from the caller's context: language, client id and
            // device type.
            var response = await _troubleTicketsHuaweiService.CreateDeleteMyLineTroubleTicket(GetClientLanguage(), GetCurrentClientId(), GetClientDeviceType());
            return Ok(response);
        }

        [HttpPost("createRefundTroubleTicket")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MobileCreateTTDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateRefundTroubleTicket([FromBody] CreateRefundTroubleTicket request)
        {
            // Same forwarding pattern as the root POST, but the body is bound as
            // CreateRefundTroubleTicket.
            var response = await _troubleTicketsHuaweiService.CreateRefundTroubleTicket(request,GetClientLanguage(), GetCurrentClientId(), GetClientDeviceType());
            return Ok(response);
        }

        /// <summary>
        /// The route literal create330330TroubleTicket maps to Create330330ReportsTicket, which
        /// takes the generic CreateTroubleTicketRequest rather than the Etisal-specific request
        /// used by the root POST.
        /// </summary>
        [HttpPost("create330330TroubleTicket")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MobileCreateTTDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create330330ReportsTicket([FromBody] CreateTroubleTicketRequest request)
        {
            var response = await _troubleTicketsHuaweiService.Create330330ReportsTicket(request, GetClientLanguage(), GetCurrentClientId(), GetClientDeviceType());
            return Ok(response);
        }

        [HttpGet("requestTypes")]
        [AllowReadOnly][AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<string>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetRequestTypes([FromQuery] MobileTroubleTicketPathsParameters parameters)
        {
            // Lookup routes like this one pass only the bound parameters and the language; no
            // client id or device type reaches the service.
            var response = await _troubleTicketsHuaweiService.GetRequestTypes(parameters, GetClientLanguage());
            return Ok(response);
        }

        [HttpGet("lineTypes")]
        [AllowReadOnly][AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<LineTypeDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetLineTypes([FromQuery] MobileTroubleTicketPathsParameters parameters)
        {
            var response = await _troubleTicketsHuaweiService.GetLineTypes(parameters, GetClientLanguage());
            return Ok(response);
        }


        [HttpGet("mainRequests")]
        [AllowReadOnly][AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<MainRequestDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetMainRequests([FromQuery, Microsoft.AspNetCore.Mvc.ModelBinding.BindRequired] string requestType, [FromQuery] MobileTroubleTicketPathsParameters parameters)
        {
            // Because of BindRequired, a request without requestType gets a model-state error
            // instead of binding null silently. The value is passed ahead of the shared path
            // parameters.
            var response = await _troubleTicketsHuaweiService.GetMainRequests(requestType, parameters, GetClientLanguage());
            return Ok(response);
        }



        [HttpGet("Get330330ReportRequests")]
        [AllowReadOnly][AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(List<AllReports>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get330330ReportsRequests([FromQuery] string key)
        {
            // key has no BindRequired, so a request that omits it reaches the service with key as
            // null.
            var response = await _troubleTicketsHuaweiService.Get330330ReportRequests(key, GetClientLanguage());
            return Ok(response);
        }



        [HttpGet("Get330330Report")]
        [AllowReadOnly][AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(List<ReportTypes>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public IActionResult Get330330Reports()
        {
            // This is the only synchronous action: the service returns the report types directly
            // for the client language, so nothing is awaited.
            var response = _troubleTicketsHuaweiService.Get330330ReportTypes(GetClientLanguage());
            return Ok(response);
        }

        [HttpGet("subRequest1List")]
        [AllowReadOnly][AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<SubRequest1DTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSubRequest1List([FromQuery] MobileTroubleTicketPathsParameters parameters)
        {
            // Unlike the other anonymous lookups, the sub-request lists also forward the nullable
            // result of GetCurrentClientId() without checking it.
            var response = await _troubleTicketsHuaweiService.GetSubRequest1List(parameters, GetClientLanguage(), GetCurrentClientId());
            return Ok(response);
        }

        [HttpGet("subRequest2List")]
        [AllowReadOnly][AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<SubRequest2DTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSubRequest2List([FromQuery] MobileTroubleTicketPathsParameters parameters)
        {
            // Mirrors the subRequest1List action above, with the same parameters and client id,
            // and returns SubRequest2DTO items.
            var response = await _troubleTicketsHuaweiService.GetSubRequest2List(parameters, GetClientLanguage(), GetCurrentClientId());
            return Ok(response);
        }

    }
}
