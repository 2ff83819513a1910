/*
 * Mobile endpoints for creating tickets, listing them and fetching one ticket's details through
 * _troubleTicketsHuaweiService, restricted to MobileApp or PublicWebPages sessions. Each action
 * passes its input straight through. The request or serial number goes to the service with the
 * client language read from the request, and whatever the service returns is sent back as 200 OK.
 * Create and list also pass the current client id as a nullable int; the detail lookup passes no
 * client id. No phone number is defaulted or ownership-checked in this controller.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    [Route("api/mobile/v1/huawei/troubleTickets")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp | SessionTokenType.PublicWebPages)]
    public class MobileTroubleTicketsHuaweiController : BaseAppController
    {
        private readonly ITroubleTicketsHuaweiService _troubleTicketsHuaweiService;

        /// <summary>
        /// Only the ticket service is resolved here, because none of these actions look up or
        /// validate a phone number.
        /// </summary>
        public MobileTroubleTicketsHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _troubleTicketsHuaweiService = services.GetTroubleTicketsHuaweiService();
        }
        /// <summary>
        /// create trouble ticket api
        /// </summary>
        /// <remarks>
        /// sample request
        /// {
        /// "Description": "no internet",
        /// "PhoneNumber": "22222222",
        /// "CaseType": "customer report",
        /// "CaseSubType": "contact info change",
        /// "CaseSubSubType":"N/A",
        /// "corporateName": "testing corporate"
        /// }
        /// 
        ///
        /// </remarks>
        /// <param name="request">request model</param>
        /// <returns></returns>
        [HttpPost("createTroubleTicket")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TroubleTicketDetailsDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateTroubleTicket([FromBody]CreateTroubleTicketRequest request)
        {
            // The body is not checked against the current client in this action; the language and
            // client id are handed to the service alongside it.
            var troubleTicket = await _troubleTicketsHuaweiService.CreateTroubleTicket(request, GetClientLanguage(),GetCurrentClientId());
            return Ok(troubleTicket);
        }
        /// <summary>
        /// query trouble ticket list api
        /// </summary>
        /// <remarks>
        /// sample request
        /// {
        /// "statusList": "completed",
        /// "typeList": "HUAWEI",
        /// "phoneNumber": "066666667",
        /// "priority": 1,
        /// "caseType": "customer experience",
        /// "caseSubType": "call me back",
        /// "createdAtStart":"2021-04-27T13:52:10.701Z",
        /// "createdAtEnd":"2021-04-27T13:52:10.701Z"
        /// }
        /// 
        ///
        /// </remarks>
        /// <param name="request">request model</param>
        /// <returns></returns>
        [HttpPost("queryTroubleTicketList")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QueryTroubleTicketListDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryTroubleTicketList([FromBody]QueryTroubleTicketListRequest request)
        {
            // The filter model is forwarded whole with the language and client id, and this action
            // does no filtering of its own.
            var troubleTicket = await _troubleTicketsHuaweiService.QueryTroubleTicketList(request,GetClientLanguage(),GetCurrentClientId());
            return Ok(troubleTicket);
        }
        /// <summary>
        /// query trouble ticket detail
        /// </summary>
        /// <remarks>
        /// sample request
        /// {
        /// "serialNumber": 1
        /// }
        /// 
        ///
        /// </remarks>
        /// <param name="serialNumber">filter</param>
        /// <returns></returns>
        [HttpGet("queryTroubleTicketDetail")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TroubleTicketDetailsDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryTroubleTicketDetails([FromQuery][BindRequired]string serialNumber)
        {
            // BindRequired turns a missing serialNumber query value into a model-binding error.
            // The ApiController behavior inherited from BaseAppController answers that with 400
            // before this method body runs.
            var troubleTicket = await _troubleTicketsHuaweiService.QueryTroubleTicketDetails(serialNumber,GetClientLanguage());
            return Ok(troubleTicket);
        }
    }
}
