/*
 * Mobile endpoints that forward subscriber queries and changes to _subscriberHuaweiService,
 * limited to MobileApp or PublicWebPages sessions. Four of the five actions resolve the target
 * number the same way. An empty number is replaced by the current client's phone number from
 * _clientService, and a supplied number must pass ValidateMsisdnWithClientId against the current
 * client id. If that check fails, a KSAException is thrown before the subscriber service is
 * called. The service result is returned unchanged as 200 OK.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    /// <summary>
    /// The two token types are joined with bitwise OR into a single value carried by the attribute.
    /// </summary>
    [Route("api/mobile/v1/huawei/subscriber")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp | SessionTokenType.PublicWebPages)]
    public class MobileSubscriberHuaweiController : BaseAppController
    {
        private readonly ISubscriberHuaweiService _subscriberHuaweiService;
        private readonly IClientService _clientService;

        /// <summary>
        /// Both services are resolved once per controller instance through extension methods on the
        /// service provider.
        /// </summary>
        public MobileSubscriberHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _subscriberHuaweiService = services.GetSubscriberHuaweiService();
            _clientService = services.GetClientService();
        }/// <summary>
         /// change sub information api
         /// </summary>
         /// <param name="request"> Request Parameter </param>
         /// <returns></returns>
        [HttpPost("changeSubscriberInformation")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangeSubInfoRspMsg))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangeSubscriberInformation([FromBody]ChangeSubscriberInformation request)
        {
            // IsNullOrEmpty treats a missing PhoneNumber and an empty one alike, so both take the
            // current client's number.
            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                // Writing into request means the subscriber service receives the resolved number
                // inside the same object it reads everything else from.
                request.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }
            else if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), request.PhoneNumber))
            {
                // For example, if a client sends a number that ValidateMsisdnWithClientId rejects,
                // this exception is raised and ChangeSubscriberInformation on the subscriber
                // service is never reached.
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            }
            var response = await _subscriberHuaweiService.ChangeSubscriberInformation(request);
            return Ok(response);
        }

        /// <summary>
        /// entity ids api
        /// </summary>
        /// <param name="serviceNumber"> Request Parameter </param>
        /// <returns></returns>
        [HttpGet("entityIds")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QueryEntityIdsRspMsg))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryEntityIds([FromQuery]string serviceNumber)
        {
            if (string.IsNullOrEmpty(serviceNumber))
            {
                    // A query string without serviceNumber binds as null and is filled the same
                    // way as an empty value.
                    serviceNumber =  await _clientService.GetPhoneNumber(GetCurrentClientId());
            }
            else if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), serviceNumber))
            {
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            }
            // Only the resolved number is passed on; the entity ids come entirely from the
            // subscriber service.
            var response = await _subscriberHuaweiService.QueryEntityIds(serviceNumber);
            return Ok(response);
        }
        /// <summary>
        /// query sub info api
        /// </summary>
        /// <param name="serviceNumber"> Request Parameter </param>
        /// <returns></returns>
        [HttpGet("querySubInfo")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QuerySubInfoRspMsg))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QuerySubInfo([FromQuery]string serviceNumber)
        {
            if (string.IsNullOrEmpty(serviceNumber))
            {
                serviceNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }
            else if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), serviceNumber))
            {
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            }
            // This follows the same resolve-then-validate sequence as QueryEntityIds and differs
            // only in the service call.
            var response = await _subscriberHuaweiService.QuerySubInfo(serviceNumber);
            return Ok(response);
        }
        /// <summary>
        /// query SubscriberAllInformation api
        /// </summary>
        /// <remarks>
        /// sample request
        /// {
        /// "PhoneNumber": "1"
        /// }
        /// 
        ///
        /// </remarks>
        /// <param name="request">request object</param>
        /// <returns></returns>
        [HttpPost("subscriberAllInformation")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QuerySubAllInfoRspMsg))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QuerySubscriberAllInformation([FromBody]QuerySubscriberAllInformationRequest request)
        {
            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                request.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }
            else if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), request.PhoneNumber))
            {
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            }
            // The whole request object is forwarded after its PhoneNumber has been filled or
            // checked.
            var response = await _subscriberHuaweiService.QuerySubscriberAllInfo(request);
            return Ok(response);
        }
        /// <summary>
        /// Msisdn query mnp orders api
        /// </summary>
        /// <remarks>
        /// sample request
        /// {
        /// "PhoneNumber":"1"
        /// }
        /// 
        ///
        /// </remarks>
        /// <param name="phoneNumber">filter</param>
        /// <returns></returns>
        [HttpGet("mnpOrder")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QuerySubAllInfoRspMsg))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryMNPOrder([FromQuery]string phoneNumber)
        {
            // This action passes phoneNumber to the service as given, without the defaulting and
            // ValidateMsisdnWithClientId step used above, so a missing query value arrives as
            // null.
            var response = await _subscriberHuaweiService.QueryMNPOrder(phoneNumber);
            return Ok(response);
        }
    }
}
