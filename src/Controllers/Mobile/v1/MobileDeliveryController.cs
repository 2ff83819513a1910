/*
 * Serves HTTP endpoints under api/mobile/v1/delivery for delivery time slots, coverage and city
 * lookups, several kinds of order creation, order status and detail queries, MSISDN change and the
 * disabled-services list. Most actions read the caller's client id and language through helpers on
 * the base controller. They pass those, with the body or query value, either to the delivery
 * service or to an order creator that the order factory picks by its request and view type pair.
 * SIM-style delivery orders take a longer path: CreateSIMOrder resolves and checks the client and
 * the picked number, then CreateDeliveryOrderByType looks for a duplicate, sanitizes shipping
 * notes and picks a creator by item name. All collaborators are resolved once in the constructor
 * and kept in read-only fields.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OrderModels;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.Models.OTOModels.RequestModels;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;
using ProducesResponseTypeAttribute = Microsoft.AspNetCore.Mvc.ProducesResponseTypeAttribute;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// Each action's route is appended to this prefix. The session token attribute covers the whole
    /// class, and some actions add AllowGuest, AllowReadOnly or AllowAnonymous on top of it.
    /// </summary>
    [Route("api/mobile/v1/delivery")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileDeliveryController : BaseAppController
    {
        /// <summary>
        /// Handles every lookup, status and detail read, the order update and the MSISDN change; no
        /// order is created through this service.
        /// </summary>
        private readonly IDeliveryOTOService _deliveryService;
        /// <summary>
        /// Hands out an order creator keyed by request model type and result view type; every
        /// create action here, including the SIM branches, goes through it.
        /// </summary>
        private readonly IOrderFactory _orderFactory;
        private readonly ILogger<MobileDeliveryController> _logger;
        /// <summary>
        /// Used only by CreateSIMOrder, to resolve a client id from the MSISDN and to load the
        /// client record.
        /// </summary>
        private readonly IClientService _clientService;
        /// <summary>
        /// Used only by CreateSIMOrder, and only for plain SIM orders that are not MNP.
        /// </summary>
        private readonly IPickedNumberValidatorService _pickedNumberValidatorService;
        /// <summary>
        /// Used only for the duplicate-order check in CreateDeliveryOrderByType.
        /// </summary>
        private readonly IOtoOrderService _otoOrderService;

        /// <summary>
        /// The provider and cache also go to the base class, which supplies _configurationSettings;
        /// this class is not partial and does not declare that field.
        /// </summary>
        public MobileDeliveryController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            this._deliveryService = services.GetDeliveryOTOService();
            this._orderFactory = services.GetOrderFactory();
            // GetRequiredService throws if no logger is registered, so a missing registration
            // fails construction rather than the first log call.
            this._logger = services.GetRequiredService<ILogger<MobileDeliveryController>>();
            this._clientService = services.GetClientService();
            this._pickedNumberValidatorService = services.GetPickedNumberValidatorService();
            _otoOrderService = services.GetOtoOrderService();
        }

        [HttpPost]
        [Route("availableTimeSlots")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<TimeSlotDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAvailableTimeSlots([FromBody] CoordinatesModel coordinates)
        {
            // The coordinates go straight to the service, and its result is returned with a 200
            // status.
            var timeslotResult = await this._deliveryService.GetAvailableTimeSlots(coordinates);

            return this.Ok(timeslotResult);
        }

        [HttpPut]
        [Route("updateOrder")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateOrder([FromBody] UpdateOrderModel orderModel)
        {
            // Returns an empty 200 once the update completes; any exception from the service
            // propagates unchanged.
            await this._deliveryService.UpdateOrder(orderModel);

            return this.Ok();
        }

        [HttpPost]
        [Route("checkCoverage")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CheckCoverageDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckCoverage([FromBody] CheckCoverageModel coverageModel)
        {
            // The service result is returned as is, with no checks in the controller.
            var result = await this._deliveryService.CheckCoverage(coverageModel);

            return this.Ok(result);
        }

        [HttpPost]
        [Route("availableCities")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CityDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAvailableCities([FromBody] OTOCitiesPaging paging)
        {
            // Paging values pass through untouched; any range checks are left to the service.
            var result = await this._deliveryService.GetAvailableCities(paging);

            return this.Ok(result);
        }

        [HttpPost]
        [Route("createOrder")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SimOrderView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateSIMOrder([FromBody] CreateDeliveryOrderModel orderModel)
        {
            // Null when the session has no client, for example a guest; the MSISDN fallback below
            // then fills it.
            int? currentClientId = this.GetCurrentClientId();
            var clientLanguage = this.GetClientLanguage();

            var clientDeviceType = this.GetClientDeviceType();

            // PublicWebPages sessions are refused when the general web portal switch is off; other
            // device types pass whatever the switch says.
            if (!_configurationSettings.General.EnableWebPortalServices &&
                clientDeviceType == SessionTokenType.PublicWebPages)
            {
                throw new KSAException(KSAExceptionCode.General_InformationException_WebPortalServicesDisable);
            }

            // With no session client, ValidateClient gets null and the MSISDN with the country
            // code stripped, and its result becomes the client id for the rest of the request.
            if(!currentClientId.HasValue)
            {
                currentClientId = await _clientService.ValidateClient(currentClientId, orderModel.MSISDN.RemoveCountryCode());
            }

            // If the id is still null, -1 is passed to Get; a null client from Get ends the
            // request with the unauthorized-access exception before any order work.
            var client = await _clientService.Get(currentClientId??-1);

            if (client == null)
            {
                throw new KSAException(KSAExceptionCode.General_InformationException_UnauthorizedAccess);
            }

            // The item name is trimmed and lower-cased before the compare, so " Sim " matches. The
            // picked number is checked only for SIM orders with IsMNP false, using the stripped
            // MSISDN, the client id and Guid, and the requested tier.
            if (orderModel.ItemToBeDeliveredName.Trim().ToLower() == "SIM".ToLower() && !orderModel.IsMNP)
            {
                await _pickedNumberValidatorService.Validate(orderModel.MSISDN.RemoveCountryCode(), currentClientId??-1, client.Guid, orderModel.NumberTier);
            }

            // The message uses structured placeholders, so client id and language are logged as
            // named properties.
            _logger.LogTrace("Start create order: {clientId}, {language}", currentClientId, clientLanguage);

            // The client id passed here may be the one resolved from the MSISDN, not the session
            // one.
            var mobileOrderResult = await CreateDeliveryOrderByType(orderModel,
                        clientLanguage,
                       currentClientId);

            return this.Ok(mobileOrderResult);
        }

        [HttpPost]
        [Route("createERechargeOrder")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ERechargeOrderView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateERechargeOrder([FromBody] CreateERechargeOrderModel orderModel)
        {
            // Guests must give a phone number: a null or empty PhoneNumber with no session client
            // is rejected before any creator is fetched.
            int? currentClientId = this.GetCurrentClientId();

            if (!currentClientId.HasValue && string.IsNullOrEmpty(orderModel.PhoneNumber))
            {
                throw new KSAException(KSAExceptionCode.General_InformationException_UnauthorizedMissingParameters);
            }
            var clientLanguage = this.GetClientLanguage();
            // The creator is chosen by the request and view type pair, so this endpoint and the
            // SIM ones share the factory but not the creator.
            var rechargeOrderCreator = this._orderFactory.GetOrderCreator<CreateERechargeOrderModel, ERechargeOrderView>();
            var rechargeOrderResult = await rechargeOrderCreator.CreateOrder(orderModel, currentClientId, clientLanguage);

            return this.Ok(rechargeOrderResult);
        }

        [HttpPost]
        [Route("RechargeOrderAnyAmount")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ERechargeOrderView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateERechargeOrderAnyAmount([FromBody] RechargeOrderModel orderModel)
        {
            int? currentClientId = this.GetCurrentClientId();

            // This variant checks Email instead of PhoneNumber; a guest request with an empty
            // Email is rejected.
            if (!currentClientId.HasValue && string.IsNullOrEmpty(orderModel.Email))
            {
                throw new KSAException(KSAExceptionCode.General_InformationException_UnauthorizedMissingParameters);
            }
            var clientLanguage = this.GetClientLanguage();
            var rechargeOrderCreator = this._orderFactory.GetOrderCreator<RechargeOrderModel, ERechargeOrderView>();
            var rechargeOrderResult = await rechargeOrderCreator.CreateOrder(orderModel, currentClientId, clientLanguage);

            return this.Ok(rechargeOrderResult);
        }

        [HttpPost]
        [Route("createInvoiceOrder")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(InvoiceOrderView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateInvoiceOrder([FromBody] CreateInvoiceOrderModel orderModel)
        {
            // No client check is made here; a null client id is passed to the creator unchanged.
            int? currentClientId = this.GetCurrentClientId();

            var clientLanguage = this.GetClientLanguage();
            var invoiceOrderCreator = this._orderFactory.GetOrderCreator<CreateInvoiceOrderModel, InvoiceOrderView>();
            var invoiceOrderResult = await invoiceOrderCreator.CreateOrder(orderModel, currentClientId, clientLanguage);

            return this.Ok(invoiceOrderResult);
        }

        [HttpPost]
        [Route("createShopOrder")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ShopOrderView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateShopOrder([FromBody] CreateShopOrderModel orderModel)
        {
            // As with invoices, the client id may be null and is forwarded unchanged.
            int? currentClientId = this.GetCurrentClientId();

            var clientLanguage = this.GetClientLanguage();
            var shopOrderCreator = this._orderFactory.GetOrderCreator<CreateShopOrderModel, ShopOrderView>();
            var shopOrderResult = await shopOrderCreator.CreateOrder(orderModel, currentClientId, clientLanguage);


            return this.Ok(shopOrderResult);
        }

        [HttpPost]
        [Route("createPortInOrder")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SimOrderView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreatePortInOrder([FromBody] CreatePortInOrderModel request)
        {
            // Port-in orders skip the client resolution, web portal switch and picked-number
            // checks that CreateSIMOrder performs.
            int? currentClientId = this.GetCurrentClientId();
            var clientLanguage = this.GetClientLanguage();

            _logger.LogTrace("Start create order: {clientId}, {language}", currentClientId, clientLanguage);



            var orderCreator = this._orderFactory.GetOrderCreator<CreatePortInOrderModel, SimOrderView>();
            var orderResult = await orderCreator.CreateOrder(request, currentClientId, clientLanguage);

            // The null-conditional guards the log call if the creator returns null; that null
            // result is still passed to Ok.
            _logger.LogTrace("Order created successfully. Client: {client}; OrderId {order}. Will create payment record now.", currentClientId, orderResult?.OrderId);

            return this.Ok(orderResult);
        }

        [HttpGet]
        [Route("orderStatus")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OrderStatusView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOrderStatus([FromQuery] string orderId)
        {
            // The order id is a raw query string and goes to the service without validation.
            var order = await this._deliveryService.GetOrderStatus(orderId);

            return this.Ok(order);
        }

        [HttpGet]
        [Route("details")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OrderDetailedMobileView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOrderDetails([FromQuery] string? orderId)
        {
            // An empty string is treated like a missing id, so both "" and an absent orderId reach
            // the service as null.
            if (!string.IsNullOrEmpty(orderId))
            {
                var order = await this._deliveryService.GetSIMOrderDetails(this.GetClientLanguage(), orderId, this.GetCurrentClientId());
                return this.Ok(order);
            }
            else
            {
                // This branch differs from the one above only in passing null for the id, along
                // with the session client id.
                OrderDetailedMobileView? order = await this._deliveryService.GetSIMOrderDetails(this.GetClientLanguage(), null, this.GetCurrentClientId());

                return this.Ok(order);
            }
        }

        [HttpGet]
        [Route("extraSimOrderDetails")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OrderListMobileView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetExtraSimOrderDetails([FromQuery] int orderId)
        {
            // The numeric id and the session client id, possibly null, go together to the service.
            var order = await this._deliveryService.GetExtraSimOrderDetails(orderId, this.GetCurrentClientId());

            return this.Ok(order);
        }

        [HttpGet]
        [Route("blueJuniorOrderDetails")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OrderListMobileView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetBlueJuniorOrderDetails([FromQuery] int orderId)
        {
            // Same pattern as the extra-SIM lookup: numeric id plus the possibly null session
            // client id.
            var order = await this._deliveryService.GetBlueJuniorOrderDetails(orderId, this.GetCurrentClientId());

            return this.Ok(order);
        }

        [HttpGet]
        [Route("simReplacementOrderDetails")]
        [AllowReadOnly]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OrderListMobileView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSimReplacementOrderDetails([FromQuery] int orderId)
        {
            // Marked AllowGuest, so the client id passed here may be null.
            var order = await this._deliveryService.GetSimReplacementOrderDetails(orderId, this.GetCurrentClientId());

            return this.Ok(order);
        }

        [HttpGet]
        [Route("eRechargeOrderDetails")]
        [AllowReadOnly]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ERechargeOrderDetails))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetERechargeOrderDetails([FromQuery] string orderId)
        {
            // Only language and order id are sent; no client id reaches this lookup.
            var order = await this._deliveryService.GetERechargeOrderDetails(this.GetClientLanguage(), orderId);

            return this.Ok(order);
        }

        [HttpGet]
        [Route("RechargeOrderAnyAmountDetails")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ERechargeOrderDetails))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> RechargeOrderAnyAmountDetails([FromQuery] string orderId)
        {
            // Like the e-recharge details, this lookup sends no client id.
            var order = await this._deliveryService.GetRechargeAnyAmountOrderDetails(this.GetClientLanguage(), orderId);

            return this.Ok(order);
        }

        [HttpGet]
        [Route("shopOrderDetails")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ShopOrderDetails))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetShopOrderDetails([FromQuery] string associatedOrderId)
        { 
            // Needs a session client: .Value on a null id throws InvalidOperationException before
            // the service is called.
            var order = await this._deliveryService.GetShopOrderDetails(this.GetClientLanguage(), associatedOrderId, this.GetCurrentClientId().Value);

            return this.Ok(order);
        }

        [HttpGet]
        [Route("invoiceOrderDetails")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(InvoiceOrderDetails))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetInvoiceOrderDetails([FromQuery] string associatedOrderId)
        {
            // Only the associated order id is sent, with neither language nor client id.
            var order = await this._deliveryService.GetInvoiceOrderDetails(associatedOrderId);

            return this.Ok(order);
        }

        /// <summary>
        /// Returns an existing matching order if one is found, and otherwise sends the request to
        /// one of four creators chosen by item name. A name that matches none of SIM, ExtraSIM,
        /// BlueJunior or SimReplacement leaves the result null, which the caller returns with a
        /// 200.
        /// </summary>
        private async Task<SimOrderView> CreateDeliveryOrderByType(CreateDeliveryOrderModel orderModel,
                                                                       ServiceLanguage clientLanguage,
                                                                       int? currentClientId)
        {
            // Stays null unless one of the name branches below assigns it.
            SimOrderView result = null;

            // duplicate orders check
            SimOrderView existingOrder = await _otoOrderService.CheckOrderDuplication(currentClientId.Value, orderModel);
            // A non-null result ends the method early, so a repeated request returns the earlier
            // order and no creator runs.
            if (existingOrder != null) {
                return existingOrder;
            }

            // Sanitize Shipping Notes input
            if (orderModel != null && orderModel.Details != null && !string.IsNullOrEmpty(orderModel.Details.ShippingNotes))
            {
                // SanitizeInput runs only on non-empty notes, and after the duplicate check, so
                // that check sees the notes as sent.
                orderModel.Details.ShippingNotes = orderModel.Details.ShippingNotes.SanitizeInput();
            }

            // The same trim and lower-case compare as in CreateSIMOrder; for example "ExtraSim"
            // fails here and matches the next branch.
            if (orderModel.ItemToBeDeliveredName.Trim().ToLower() == "SIM".ToLower())
            {
                var orderCreator = this._orderFactory.GetOrderCreator<CreateDeliveryOrderModel, SimOrderView>();
                var orderResult = await orderCreator.CreateOrder(orderModel, currentClientId, clientLanguage);
                result = orderResult;
                _logger.LogTrace("Order created successfully. Client: {client}; OrderId {order}. Will create payment record now.", currentClientId, orderResult?.OrderId);
            }
            else if (orderModel.ItemToBeDeliveredName.Trim().ToLower() == "ExtraSIM".ToLower())
            {
                var orderCreator = this._orderFactory.GetOrderCreator<CreateExtraSimOrderModel, SimOrderView>();
                // The remaining branches wrap the same request in their own model type through a
                // constructor, so the factory returns the creator registered for that type.
                var orderResult = await orderCreator.CreateOrder(new CreateExtraSimOrderModel(orderModel), currentClientId, clientLanguage);
                result = orderResult;
                _logger.LogTrace("Extra SIM Order created successfully. Client: {client}; OrderId {order}. Will create payment record now.", currentClientId, orderResult?.OrderId);
            }
            else if (orderModel.ItemToBeDeliveredName.Trim().ToLower() == "BlueJunior".ToLower())
            {
                var orderCreator = this._orderFactory.GetOrderCreator<CreateBlueJuniorOrderModel, SimOrderView>();
                var orderResult = await orderCreator.CreateOrder(new CreateBlueJuniorOrderModel(orderModel), currentClientId, clientLanguage);
                result = orderResult;
                _logger.LogTrace("Blue Junior Order created successfully. Client: {client}; OrderId {order}. Will create payment record now.", currentClientId, orderResult?.OrderId);
            }
            else if (orderModel.ItemToBeDeliveredName.Trim().ToLower() == "SimReplacement".ToLower())
            {
                var orderCreator = this._orderFactory.GetOrderCreator<CreateSimReplacmentModel, SimOrderView>();
                var orderResult = await orderCreator.CreateOrder(new CreateSimReplacmentModel(orderModel), currentClientId, clientLanguage);
                result = orderResult;
                _logger.LogTrace("SIM Replacement Order created successfully. Client: {client}; OrderId {order}. Will create payment record now.", currentClientId, orderResult?.OrderId);
            }

            return result;
        }

        [HttpPost]
        [Route("changeMsisdn")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangeMsisdn([FromBody] ChangeMsisdnRequest request)
        {
            // Unlike the order endpoints, this one has no MSISDN fallback; a missing session
            // client is rejected right away.
            var clientId = this.GetCurrentClientId();

            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General_InformationException_UnauthorizedAccess);
            }

            // Uses .Value only after the HasValue check above.
            await _deliveryService.ChangeMsisdn(clientId.Value, request);

            return this.Ok();
        }

        [HttpGet]
        [AllowAnonymous]
        [Route("disabledServices")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public IActionResult GetDisabledServices()
        {
            // Returns the configured DisabledServices value as is, with no service call and no
            // client check in this method.
            return this.Ok(_configurationSettings.DisabledServices);
        }
    }
}
