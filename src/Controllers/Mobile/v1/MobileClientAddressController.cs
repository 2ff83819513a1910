/*
 * Lets a mobile client create, update, read, list and delete its saved addresses and fetch its
 * default shipping address. Every action passes the caller's id from GetCurrentClientId, possibly
 * null, as the first argument to the client address service, so the service receives the owning
 * client with each call. Update and Delete return an empty 200, while Create and the reads return
 * the service result. Only the GET actions carry AllowReadOnly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.AddressModels;
using TorroRex.Services.Base;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using System.Net;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/client/addresses")]
    [SessionTokenAuthorize]
    public class MobileClientAddressController : BaseAppController
    {
        #region Local Properties

        private readonly IClientAddressService _clientAddressService;

        #endregion

        #region Constructor

        public MobileClientAddressController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved once from the provider through an extension method and used by every
            // action.
            _clientAddressService = services.GetClientAddressService();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Create a client addresses
        /// </summary>
        /// <param name="request">addresses to create</param>
        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientAddressDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateClientAddressRequest request)
        {
            // Create is the only write that returns the service's result, which the Swagger
            // metadata describes as ClientAddressDTO.
            var response = await _clientAddressService.Create(GetCurrentClientId(), request);
            return Ok(response);
        }

        /// <summary>
        /// Update a client addresses
        /// </summary>
        /// <param name="request">addresses to update</param>
        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateClientAddressRequest request)
        {
            // No id comes from the route; anything the service returns is dropped, and an empty
            // 200 is sent.
            await _clientAddressService.Update(GetCurrentClientId(), request);
            return Ok();
        }

        /// <summary>
        /// Get a client addresses
        /// </summary>
        /// <param name="id">addresses Id</param>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientAddressDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowReadOnly]
        public async Task<IActionResult> Get(int id)
        {
            // id is taken from the {id} route segment and passed after the caller's id.
            var response = await _clientAddressService.Get(GetCurrentClientId(), id);
            return Ok(response);
        }

        /// <summary>
        /// Get default shipping addresses
        /// </summary>
        [HttpGet("shipping")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientAddressDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowReadOnly]
        public async Task<IActionResult> GetShippingAddress()
        {
            // A literal segment outranks a parameter segment in ASP.NET Core routing, so a request
            // to .../shipping reaches this action rather than Get with "shipping" as its id.
            var response = await _clientAddressService.GetShippingAddress(GetCurrentClientId());
            return Ok(response);
        }

        /// <summary>
        /// Get all addresses for client
        /// </summary>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<ClientAddressDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowReadOnly]
        public async Task<IActionResult> GetAll()
        {
            // Returns the service's collection for the caller, which the Swagger metadata lists as
            // IEnumerable of ClientAddressDTO.
            var response = await _clientAddressService.GetAll(GetCurrentClientId());
            return Ok(response);
        }

        /// <summary>
        /// Delete a client addresses
        /// </summary>
        /// <param name="id">addresses id</param>
        [HttpDelete]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // The route template has no {id}, so id is bound from the query string or form rather
            // than the path, unlike Get.
            await _clientAddressService.Delete(GetCurrentClientId(), id);
            return Ok();
        }
        #endregion
    }
}
