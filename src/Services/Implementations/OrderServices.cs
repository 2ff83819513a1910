using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.Models.OrderModels;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.Models.OTOModels.RequestModels;
using TorroRex.Entities.API.Models.Portability;
using TorroRex.Entities.API.Models.ProductModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.OrderServices;
using TorroRex.Entities.Database.Models.OTO;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Database.Models.XMLResponses.OfferingDedicated;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>The orders as the portal reads them, and the checks the app's orders rest on.</summary>
    public class OtoOrderService : BaseService<OtoOrder, OtoOrderDTO, OtoOrderDTO, OtoOrderDTO, OtoOrderParameters>, IOtoOrderService
    {
        private readonly HttpClient _bss;
        private readonly HttpClient _oto;

        public OtoOrderService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db)
        {
            _bss = clients.CreateClient("Huawei");
            _oto = clients.CreateClient("Oto");
        }

        /// <summary>The item name must match as a whole, and AddedDate keeps the orders of that day.</summary>
        protected override IQueryable<OtoOrder> Query(OtoOrderParameters parameters)
        {
            var (item, day) = (parameters.BoughtItemName, parameters.AddedDate?.Date);
            (parameters.BoughtItemName, parameters.AddedDate) = (null, null);
            var query = base.Query(parameters);
            (parameters.BoughtItemName, parameters.AddedDate) = (item, day);
            var next = day?.AddDays(1);
            return query.Where(o => (item == null || o.BoughtItemName == item) && (day == null || o.AddedDate >= day && o.AddedDate < next));
        }

        public async Task<TotalsWithData<OtoOrderDTO>> GetTotalsWithData(OtoOrderParameters parameters)
        {
            var list = await GetAll(parameters);
            return new TotalsWithData<OtoOrderDTO> { Count = list.Count, Data = list.Data };
        }

        /// <summary>The client's open unpaid order of the same item for the same number, if there is one.</summary>
        public async Task<SimOrderView> CheckOrderDuplication(int clientId, CreateDeliveryOrderModel order)
        {
            var (item, msisdn) = (order.ItemToBeDeliveredName.Trim().ToLower(), order.MSISDN.ToSaudiNationalNumber());
            return (await _db.OtoOrders.AsNoTracking().Where(o => o.ClientId == clientId && o.BoughtItemName.ToLower() == item && o.MSISDN == msisdn && !o.IsPaid
                && o.Status != OrderOtoStatus.Cancelled).OrderBy(o => o.Id).FirstOrDefaultAsync())?.Adapt<SimOrderView>();
        }

        private IQueryable<OtoOrder> OpenReplacements(string msisdn) =>
            _db.OtoOrders.Where(o => o.BoughtItemName == OrderKinds.SimReplacement && o.MSISDN == msisdn && (o.Status == OrderOtoStatus.New || o.Status == OrderOtoStatus.OutForDelivery));

        /// <summary>A guest's number must be a line registered to the id it gives (SimReplacementVerificationFailed otherwise).</summary>
        public async Task<GuestStatusDTO> GetGuestStatus(GuestStatusRequest request, ServiceLanguage language, SessionTokenType deviceType)
        {
            var msisdn = request.Msisdn.ToSaudiNationalNumber();
            string idNumber;
            try
            {
                idNumber = (await _bss.Subscriber(msisdn)).Customer?.IdNumber;
            }
            catch (KSAException)
            {
                idNumber = null;
            }
            if (idNumber == null || idNumber != request.IdNumber)
                throw new KSAException(KSAExceptionCode.SimReplacementVerificationFailed);
            return new GuestStatusDTO { Msisdn = msisdn, IsVerified = true, PendingOrderId = await OpenReplacements(msisdn).Select(o => o.OrderId).FirstOrDefaultAsync() };
        }

        /// <summary>Cancels the number's open SIM replacement order, with the delivery partner too, once the number is verified by the id it is registered to.</summary>
        public async Task CancelSimReplacementOrder(string msisdn, string idNumber)
        {
            if (string.IsNullOrWhiteSpace(msisdn))
                throw new KSAException(KSAExceptionCode.SimReplacementVerificationFailed);
            msisdn = (await GetGuestStatus(new GuestStatusRequest { Msisdn = msisdn, IdNumber = idNumber }, ServiceLanguage.English, SessionTokenType.MobileApp)).Msisdn;
            var order = await OpenReplacements(msisdn).OrderByDescending(o => o.Id).FirstOrDefaultAsync()
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            if (order.PartnerOrderId != null)
                await _oto.Call<PartnerOrder>("Oto", HttpMethod.Post, $"orders/{Uri.EscapeDataString(order.PartnerOrderId)}/cancel");
            (order.Status, order.UpdatedDate) = (OrderOtoStatus.Cancelled, DateTime.UtcNow);
            await _db.SaveChangesAsync();
        }

        public async Task<BaseListResponse<OrderListMobileView>> GetClientOrders(int? clientId, bool onlyPaid) =>
            (await _db.OtoOrders.AsNoTracking().Where(o => o.ClientId == clientId && (!onlyPaid || o.IsPaid)).OrderByDescending(o => o.Id).ToListAsync())
                .Adapt<List<OrderListMobileView>>().ToListResponse();
    }

    /// <summary>The item names of the orders.</summary>
    public static class OrderKinds
    {
        public const string Sim = "SIM";
        public const string ExtraSim = "ExtraSIM";
        public const string BlueJunior = "BlueJunior";
        public const string SimReplacement = "SimReplacement";
        public const string ERecharge = "ERecharge";
        public const string RechargeAnyAmount = "RechargeAnyAmount";
        public const string Invoice = "Invoice";
        public const string Shop = "Shop";
    }

    /// <summary>The delivery partner (the "Oto" client, JSON): slots, coverage, cities and products; and the app's reads of its orders.</summary>
    public class DeliveryOTOService : IDeliveryOTOService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _oto;
        private readonly IServiceProvider _services;

        public DeliveryOTOService(TorroRexOperationsDB db, IHttpClientFactory clients, IServiceProvider services)
        {
            _db = db;
            _oto = clients.CreateClient("Oto");
            _services = services;
        }

        private Task<T> Oto<T>(HttpMethod method, string path, object body = null) => _oto.Call<T>("Oto", method, path, body);

        public Task<OtoHealthCheckDTO> HealthCheck() => Oto<OtoHealthCheckDTO>(HttpMethod.Get, "health");

        public async Task<BaseListResponse<TimeSlotDTO>> GetAvailableTimeSlots(CoordinatesModel coordinates) =>
            (await Oto<List<TimeSlotDTO>>(HttpMethod.Post, "slots", coordinates)).ToListResponse();

        public Task<CheckCoverageDTO> CheckCoverage(CheckCoverageModel coverage) => Oto<CheckCoverageDTO>(HttpMethod.Post, "coverage", coverage);

        public Task<BaseListResponse<CityDTO>> GetAvailableCities(OTOCitiesPaging paging) =>
            Oto<BaseListResponse<CityDTO>>(HttpMethod.Get, $"cities?page={paging.Page}&size={paging.PerPage}");

        public Task<BaseListResponse<ProductDTO>> GetProducts(OTOProductsPaging paging) =>
            Oto<BaseListResponse<ProductDTO>>(HttpMethod.Get, $"products?page={paging.Page}&size={paging.PerPage}");

        private async Task<OtoOrder> Find(Expression<Func<OtoOrder, bool>> filter) =>
            await _db.OtoOrders.Where(filter).OrderByDescending(o => o.Id).FirstOrDefaultAsync() ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        private static T View<T>(OtoOrder order, ServiceLanguage language) where T : class
        {
            var view = order.Adapt<T>();
            var description = order.Status.GetDescriptionDTO();
            view.GetType().GetProperty("StatusName")?.SetValue(view, language.Localize(description.English, description.Arabic));
            return view;
        }

        /// <summary>The partner's report of a new status (new, outForDelivery, delivered or cancelled) of one of its orders.</summary>
        public async Task UpdateOrder(UpdateOrderModel model)
        {
            var order = await Find(o => o.OrderId == model.OrderId && (model.PartnerOrderId == null || o.PartnerOrderId == model.PartnerOrderId));
            if (!Enum.TryParse(model.Status, true, out OrderOtoStatus status) || !Enum.IsDefined(status))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            (order.Status, order.UpdatedDate) = (status, DateTime.UtcNow);
            await _db.SaveChangesAsync();
        }

        public async Task<OrderStatusView> GetOrderStatus(string orderId) => View<OrderStatusView>(await Find(o => o.OrderId == orderId), ServiceLanguage.English);

        /// <summary>One of the client's SIM orders, its latest when no id is given.</summary>
        public async Task<OrderDetailedMobileView> GetSIMOrderDetails(ServiceLanguage language, string orderId, int? clientId) =>
            View<OrderDetailedMobileView>(await Find(o => o.ClientId == clientId && o.BoughtItemName == OrderKinds.Sim && (orderId == null || o.OrderId == orderId)), language);

        public async Task<OrderListMobileView> GetExtraSimOrderDetails(int orderId, int? clientId) =>
            (await Find(o => o.Id == orderId && o.BoughtItemName == OrderKinds.ExtraSim && o.ClientId == clientId)).Adapt<OrderListMobileView>();

        public async Task<OrderListMobileView> GetBlueJuniorOrderDetails(int orderId, int? clientId) =>
            (await Find(o => o.Id == orderId && o.BoughtItemName == OrderKinds.BlueJunior && o.ClientId == clientId)).Adapt<OrderListMobileView>();

        public async Task<OrderListMobileView> GetSimReplacementOrderDetails(int orderId, int? clientId) =>
            (await Find(o => o.Id == orderId && o.BoughtItemName == OrderKinds.SimReplacement && o.ClientId == clientId)).Adapt<OrderListMobileView>();

        public async Task<ERechargeOrderDetails> GetERechargeOrderDetails(ServiceLanguage language, string orderId) =>
            View<ERechargeOrderDetails>(await Find(o => o.OrderId == orderId && o.BoughtItemName == OrderKinds.ERecharge), language);

        public async Task<ERechargeOrderDetails> GetRechargeAnyAmountOrderDetails(ServiceLanguage language, string orderId) =>
            View<ERechargeOrderDetails>(await Find(o => o.OrderId == orderId && o.BoughtItemName == OrderKinds.RechargeAnyAmount), language);

        public async Task<ShopOrderDetails> GetShopOrderDetails(ServiceLanguage language, string associatedOrderId, int clientId)
        {
            var order = await Find(o => o.OrderId == associatedOrderId && o.BoughtItemName == OrderKinds.Shop && o.ClientId == clientId);
            var details = View<ShopOrderDetails>(order, language);
            var product = await _db.Products.FindAsync(order.ProductId);
            details.ProductName = product == null ? null : language.Localize(product.NameEn, product.NameAr);
            return details;
        }

        public async Task<InvoiceOrderDetails> GetInvoiceOrderDetails(string associatedOrderId) =>
            View<InvoiceOrderDetails>(await Find(o => o.OrderId == associatedOrderId && o.BoughtItemName == OrderKinds.Invoice), ServiceLanguage.English);

        /// <summary>Puts another picked number on the client's unpaid new-line order, and lets the old one go.</summary>
        public async Task ChangeMsisdn(int clientId, ChangeMsisdnRequest request)
        {
            var order = await Find(o => o.OrderId == request.OrderId && o.ClientId == clientId && o.BoughtItemName == OrderKinds.Sim && !o.IsMNP);
            if (order.IsPaid || order.Status == OrderOtoStatus.Cancelled)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            var msisdn = request.Msisdn.ToSaudiNationalNumber();
            var client = await _db.Clients.FindAsync(clientId);
            await _services.GetPickedNumberValidatorService().Validate(msisdn, clientId, client.Guid, request.NumberTier);
            if (order.MSISDN != msisdn)
                await _services.GetInventoryHuaweiService().QueryOperateMsisdn(MsisdnOperationType.Unpick, order.MSISDN, clientId, BrireroSimType.Unknown);
            order.Amount += await OrderCreatorBase.TierPrice(_db, request.NumberTier) - await OrderCreatorBase.TierPrice(_db, order.NumberTier);
            (order.MSISDN, order.NumberTier, order.UpdatedDate) = (msisdn, request.NumberTier, DateTime.UtcNow);
            await _db.SaveChangesAsync();
        }
    }

    /// <summary>Gives the creator of an order kind: SIM cards of every kind, or the other orders.</summary>
    public class OrderFactory : IOrderFactory
    {
        private readonly IServiceProvider _services;

        public OrderFactory(IServiceProvider services)
        {
            _services = services;
        }

        public IOrderCreator<TModel, TView> GetOrderCreator<TModel, TView>() => (IOrderCreator<TModel, TView>)ActivatorUtilities.CreateInstance(_services,
            typeof(TView) == typeof(SimOrderView) ? typeof(SimOrderCreator<>).MakeGenericType(typeof(TModel)) : typeof(OrderCreator));
    }

    /// <summary>
    /// Saves a new, unpaid order; for the kinds the partner delivers it first books the delivery,
    /// in the order's time slot (the first free one when none is chosen).
    /// </summary>
    public abstract class OrderCreatorBase : HuaweiServiceBase
    {
        private readonly HttpClient _oto;
        private readonly ConfigurationSettings _config;

        protected OrderCreatorBase(TorroRexOperationsDB db, IHttpClientFactory clients, ConfigurationSettings config) : base(db, clients)
        {
            _oto = clients.CreateClient("Oto");
            _config = config;
        }

        public static async Task<decimal> TierPrice(TorroRexOperationsDB db, NumberTiers? tier) =>
            tier == null ? 0 : await db.NumberCategoryMappings.Where(m => m.Tier == tier).OrderBy(m => m.Price).Select(m => m.Price).FirstOrDefaultAsync();

        protected async Task<T> Save<T>(OtoOrder order, int? clientId, DeliveryDetails delivery = null, params string[] items)
        {
            (order.OrderId, order.ClientId, order.AddedDate) = ("TR" + Guid.NewGuid().ToString("N")[..10].ToUpperInvariant(), clientId, DateTime.UtcNow);
            if (delivery != null)
            {
                delivery.Adapt(order);
                var partner = await _oto.Call<PartnerOrder>("Oto", HttpMethod.Post, "orders", new PartnerOrder
                {
                    Reference = order.OrderId, CustomerName = order.FullName, Phone = order.MSISDN, Latitude = order.Latitude, Longitude = order.Longitude,
                    Address = order.Address, SlotId = order.SlotId, Items = items, CallbackUrl = _config.Oto.CallbackUrl
                });
                (order.PartnerOrderId, order.SlotId, order.DeliveryType) = (partner.PartnerOrderId, partner.SlotId, PickupType.Delivery);
            }
            _db.OtoOrders.Add(order);
            await _db.SaveChangesAsync();
            return order.Adapt<T>();
        }
    }

    /// <summary>
    /// SIM cards: a new line (its picked number, with the tier's price), an extra SIM, a junior line or a
    /// replacement for one of the client's lines, or a port-in. The price is the billing system's
    /// one-off fees; an eSIM is not delivered and waits for activation.
    /// </summary>
    public class SimOrderCreator<TModel> : OrderCreatorBase, IOrderCreator<TModel, SimOrderView> where TModel : SimOrderModel
    {
        public SimOrderCreator(TorroRexOperationsDB db, IHttpClientFactory clients, ConfigurationSettings config) : base(db, clients, config)
        {
        }

        public async Task<SimOrderView> CreateOrder(TModel model, int? clientId, ServiceLanguage language)
        {
            var name = (model as CreateDeliveryOrderModel)?.ItemToBeDeliveredName?.Trim() ?? OrderKinds.Sim;
            var kind = new[] { OrderKinds.ExtraSim, OrderKinds.BlueJunior, OrderKinds.SimReplacement }.FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? OrderKinds.Sim;
            var msisdn = model.MSISDN.ToSaudiNationalNumber();
            if (kind != OrderKinds.Sim && !await _db.Owns(clientId, msisdn))
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            var portIn = model is CreatePortInOrderModel || model.IsMNP;
            var esim = model.SimType == SimType.eSim;
            var order = new OtoOrder
            {
                BoughtItemName = kind, MSISDN = msisdn, IsMNP = portIn, Type = model is CreatePortInOrderModel ? OrderType.PortIn : null, SimType = model.SimType,
                NumberTier = kind == OrderKinds.Sim && !portIn ? model.NumberTier : null, Status = esim ? OrderOtoStatus.PendingForHuawei : OrderOtoStatus.New
            };
            var fees = new[] { kind == OrderKinds.ExtraSim ? "EXTRA_SIM" : kind == OrderKinds.SimReplacement ? "SIM_REPLACEMENT" : esim ? "ESIM" : "SIM", esim ? null : "DELIVERY", portIn ? "MNP" : null };
            order.Amount = (await Bss<BssFeeSummary>(HttpMethod.Get, "fees?items=" + string.Join(",", fees.Where(f => f != null)))).Total + await TierPrice(_db, order.NumberTier);
            return await Save<SimOrderView>(order, clientId, esim ? null : model.Details ?? new DeliveryDetails(), $"{kind} {msisdn}");
        }
    }

    /// <summary>The orders that are paid, not delivered (recharges, bills), and shop orders.</summary>
    public class OrderCreator : OrderCreatorBase, IOrderCreator<CreateERechargeOrderModel, ERechargeOrderView>, IOrderCreator<RechargeOrderModel, ERechargeOrderView>,
        IOrderCreator<CreateInvoiceOrderModel, InvoiceOrderView>, IOrderCreator<CreateShopOrderModel, ShopOrderView>
    {
        public OrderCreator(TorroRexOperationsDB db, IHttpClientFactory clients, ConfigurationSettings config) : base(db, clients, config)
        {
        }

        private static void Positive(decimal amount)
        {
            if (amount <= 0)
                throw new KSAException(KSAExceptionCode.General.InvalidData);
        }

        public async Task<ERechargeOrderView> CreateOrder(CreateERechargeOrderModel model, int? clientId, ServiceLanguage language)
        {
            var denomination = await _db.RechargeDenominations.FirstOrDefaultAsync(d => d.Id == model.DenominationId && d.IsActive) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return await Save<ERechargeOrderView>(new OtoOrder { BoughtItemName = OrderKinds.ERecharge, MSISDN = await _db.NumberOf(clientId, model.PhoneNumber), Email = model.Email, Amount = denomination.Amount },
                clientId);
        }

        public async Task<ERechargeOrderView> CreateOrder(RechargeOrderModel model, int? clientId, ServiceLanguage language)
        {
            Positive(model.Amount);
            return await Save<ERechargeOrderView>(new OtoOrder { BoughtItemName = OrderKinds.RechargeAnyAmount, MSISDN = await _db.NumberOf(clientId, model.PhoneNumber), Email = model.Email,
                Amount = model.Amount }, clientId);
        }

        public async Task<InvoiceOrderView> CreateOrder(CreateInvoiceOrderModel model, int? clientId, ServiceLanguage language)
        {
            Positive(model.Amount);
            return await Save<InvoiceOrderView>(new OtoOrder { BoughtItemName = OrderKinds.Invoice, MSISDN = await _db.NumberOf(clientId, model.PhoneNumber), Amount = model.Amount }, clientId);
        }

        public async Task<ShopOrderView> CreateOrder(CreateShopOrderModel model, int? clientId, ServiceLanguage language)
        {
            Positive(model.Quantity);
            var product = await _db.Products.FirstOrDefaultAsync(p => p.Id == model.ProductId && p.IsActive) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return await Save<ShopOrderView>(new OtoOrder { BoughtItemName = OrderKinds.Shop, MSISDN = await _db.NumberOf(clientId, null), ProductId = product.Id, Quantity = model.Quantity,
                Amount = product.Price * model.Quantity }, clientId, model.Details ?? new DeliveryDetails(), $"{model.Quantity} x {product.NameEn}");
        }
    }

    /// <summary>A new line's number must be of the order's tier and picked by the client; a number still free is picked for it here.</summary>
    public class PickedNumberValidatorService : HuaweiServiceBase, IPickedNumberValidatorService
    {
        public PickedNumberValidatorService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task Validate(string msisdn, int clientId, Guid clientGuid, NumberTiers tier)
        {
            var number = await Bss<BssNumber>(HttpMethod.Get, "numbers/" + Uri.EscapeDataString(msisdn));
            if (number.Tier != tier.ToString())
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            if (number.Status != "Picked" || number.PickedBy != clientId.ToString())
                await Bss<BssNumber>(HttpMethod.Post, $"numbers/{Uri.EscapeDataString(msisdn)}/pick?by={clientId}");
        }
    }

    public class ProductService : BaseService<Product, ProductDTO, CreateProductRequest, UpdateProductRequest, ProductParameters>, IProductService
    {
        public ProductService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<BaseListResponse<ProductView>> GetProductsList(ServiceLanguage language) =>
            (await _db.Products.AsNoTracking().Where(p => p.IsActive).OrderBy(p => p.Id).ToListAsync())
                .Select(p => new ProductView { Id = p.Id, Name = language.Localize(p.NameEn, p.NameAr), Price = p.Price, ImageUrl = p.ImageUrl }).ToListResponse();

        public async Task<DetailedProduct> GetDetailed(int id, ServiceLanguage language)
        {
            var product = await _db.Products.FirstOrDefaultAsync(p => p.Id == id && p.IsActive) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return new DetailedProduct { Id = product.Id, Name = language.Localize(product.NameEn, product.NameAr), Description = language.Localize(product.DescriptionEn, product.DescriptionAr),
                Price = product.Price, ImageUrl = product.ImageUrl };
        }
    }

    /// <summary>Port-in applications: checked with the billing system, which places the port-in order with the donor operator.</summary>
    public class NumberPortabilityService : HuaweiServiceBase, INumberPortabilityService
    {
        public NumberPortabilityService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task ValidatePortNumber(SubmitPortInApplication request) =>
            await Bss<ChangeSubInfoRspMsg>(HttpMethod.Get, $"mnp/eligibility?msisdn={Uri.EscapeDataString(request.Msisdn.ToSaudiNationalNumber())}&idNumber={Uri.EscapeDataString(request.IdNumber)}");

        public async Task<NumberPortingApplicationResponse> SubmitPortInApplication(SubmitPortInApplication request, int? clientId)
        {
            await ValidatePortNumber(request);
            var application = new PortInApplication { ClientId = clientId, Msisdn = request.Msisdn.ToSaudiNationalNumber(), DonorOperator = request.DonorOperator, IdNumber = request.IdNumber,
                Status = PortInStatus.Submitted, CreatedAt = DateTime.UtcNow };
            _db.PortInApplications.Add(application);
            await _db.SaveChangesAsync();
            return new NumberPortingApplicationResponse { ApplicationId = application.Id, Status = application.Status };
        }

        private async Task<PortInApplication> Application(int? clientId, int? id) =>
            await _db.PortInApplications.Where(a => a.ClientId == clientId && (id == null || a.Id == id)).OrderByDescending(a => a.Id).FirstOrDefaultAsync()
            ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<PortInApplicationDTO> GetOrder(int? clientId, ServiceLanguage language)
        {
            var application = await Application(clientId, null);
            var dto = application.Adapt<PortInApplicationDTO>();
            (dto.ApplicationId, dto.StatusName) = (application.Id, language.Localize(application.Status.GetDescriptionDTO().English, application.Status.GetDescriptionDTO().Arabic));
            return dto;
        }

        public async Task<SubmitPortInResponseDTO> RequestPortIn(RequestPortInRequest request, int clientId, IndividualServiceExceptionFlag flag, ServiceLanguage language)
        {
            var application = await Application(clientId, request.ApplicationId);
            if (application.Status != PortInStatus.Submitted)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            var order = await Bss<QueryMNPOrderRspMsg>(HttpMethod.Post, $"mnp?msisdn={Uri.EscapeDataString(application.Msisdn)}&idNumber={Uri.EscapeDataString(application.IdNumber)}");
            (application.MnpOrderId, application.DonorOperator, application.Status) = (order.OrderId, order.DonorOperator, PortInStatus.Requested);
            await _db.SaveChangesAsync();
            return new SubmitPortInResponseDTO { ApplicationId = application.Id, MnpOrderId = order.OrderId, Status = application.Status };
        }

        /// <summary>Takes the port-in order's outcome (Completed or Rejected) from the billing system.</summary>
        public async Task CheckMNPStatus(int? orderId, int clientId, ServiceLanguage language)
        {
            var application = await Application(clientId, orderId);
            if (application.MnpOrderId == null)
                return;
            var order = await Bss<QueryMNPOrderRspMsg>(HttpMethod.Get, "mnp/" + Uri.EscapeDataString(application.Msisdn));
            if (Enum.TryParse(order.Status, out PortInStatus status))
                application.Status = status;
            await _db.SaveChangesAsync();
        }
    }

    public class ReportService : IReportService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly ConfigurationSettings _config;

        public ReportService(TorroRexOperationsDB db, ConfigurationSettings config)
        {
            _db = db;
            _config = config;
        }

        /// <summary>Mails the SIM orders of the last seven days: how many in each status, and each order.</summary>
        public async Task SendSimOrderReportEmail()
        {
            var since = DateTime.UtcNow.AddDays(-7);
            var orders = await _db.OtoOrders.AsNoTracking().Where(o => o.BoughtItemName == OrderKinds.Sim && o.AddedDate >= since).OrderBy(o => o.Id).ToListAsync();
            var report = new StringBuilder($"SIM orders since {since:yyyy-MM-dd HH:mm} UTC: {orders.Count}\n");
            foreach (var status in orders.GroupBy(o => o.Status))
                report.AppendLine($"{status.Key}: {status.Count()}");
            report.AppendLine().AppendLine("OrderId,MSISDN,Status,Paid,Amount,AddedDate");
            foreach (var o in orders)
                report.AppendLine($"{o.OrderId},{o.MSISDN},{o.Status},{o.IsPaid},{o.Amount},{o.AddedDate:yyyy-MM-dd HH:mm}");
            await MailHelper.SendAsync(_config.Email, _config.Email.ReportTo, "SIM order report", report.ToString());
        }
    }
}
