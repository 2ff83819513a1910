using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Mapster;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.AlhilalJunior;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.PlanModels;
using TorroRex.Entities.API.Models.PlanModels.Base;
using TorroRex.Entities.API.Models.PlanModels.Categories;
using TorroRex.Entities.API.Models.PlanModels.Mobile;
using TorroRex.Entities.API.Models.PlanModels.PrimaryPlans;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Database.Models.XMLResponses.OfferingDedicated;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Entities.Enums.Plan;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>
    /// Plans over the billing system's offerings of one type: a plan takes its package id, fee and
    /// payment type from its offering (Huawei.OfferingNotFound when there is none), again each night;
    /// deleted softly. The app sees the active ones in its language, for a line's payment type.
    /// </summary>
    public abstract class PlanServiceBase<TPlan, TView, TCreate, TUpdate, TParameters> : BaseService<TPlan, TView, TCreate, TUpdate, TParameters>
        where TPlan : Plan where TView : PlanView where TUpdate : IEntity where TParameters : WebParameters
    {
        protected readonly HttpClient _bss;
        private readonly string _offeringType;

        protected PlanServiceBase(TorroRexOperationsDB db, IHttpClientFactory clients, string offeringType) : base(db)
        {
            _bss = clients.CreateClient("Huawei");
            _offeringType = offeringType;
        }

        protected override IQueryable<TPlan> Query(TParameters parameters) => base.Query(parameters).Where(p => !p.IsDeleted);

        protected override async Task<TPlan> Find(int id) =>
            await _db.Set<TPlan>().FirstOrDefaultAsync(p => p.Id == id && !p.IsDeleted) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        protected IQueryable<TPlan> Active() => _db.Set<TPlan>().AsNoTracking().Where(p => p.IsActive && !p.IsDeleted).OrderBy(p => p.Price).ThenBy(p => p.Id);

        protected async Task<List<BssOffering>> Offerings() =>
            (await _bss.Bss<List<BssOffering>>(HttpMethod.Get, "offerings", "ArrayOfOffering")).Where(o => o.Type == _offeringType).ToList();

        public async Task<BaseListResponse<OfferingDTO>> GetAllOfferings() =>
            (await Offerings()).Select(o => new OfferingDTO
            {
                OfferingId = o.OfferingId, Name = o.Name, NameAr = o.NameAr, Fee = o.Fee, PackageId = o.PackageId, PaymentType = o.PaymentType?.StringToEnum<PaymentType>()
            }).ToListResponse();

        private static void FromOffering(TPlan plan, BssOffering offering) =>
            (plan.PackageId, plan.Price, plan.PaymentType) = (offering.PackageId, offering.Fee, string.IsNullOrEmpty(offering.PaymentType) ? null : offering.PaymentType.StringToEnum<PaymentType>());

        private async Task FromOffering(TPlan plan) =>
            FromOffering(plan, (await Offerings()).FirstOrDefault(o => o.OfferingId == plan.OfferingId) ?? throw new KSAException("Huawei.OfferingNotFound"));

        public override async Task<TView> Create(TCreate request, int? userId)
        {
            var plan = request.Adapt<TPlan>();
            await FromOffering(plan);
            (plan.CreatedBy, plan.CreatedDate) = (userId, DateTime.UtcNow);
            _db.Add(plan);
            await _db.SaveChangesAsync();
            return await Get(plan.Id);
        }

        public override async Task<TView> Update(TUpdate request, int? userId)
        {
            var plan = request.Adapt(await Find(request.Id));
            await FromOffering(plan);
            (plan.UpdatedBy, plan.UpdatedDate) = (userId, DateTime.UtcNow);
            await _db.SaveChangesAsync();
            return plan.Adapt<TView>();
        }

        public override async Task Delete(int id)
        {
            (await Find(id)).IsDeleted = true;
            await _db.SaveChangesAsync();
        }

        /// <summary>The nightly job: each plan takes its offering's package id and fee again.</summary>
        public async Task Refresh()
        {
            var offerings = await Offerings();
            foreach (var plan in await _db.Set<TPlan>().Where(p => !p.IsDeleted).ToListAsync())
                if (offerings.FirstOrDefault(o => o.OfferingId == plan.OfferingId) is { } offering)
                    FromOffering(plan, offering);
            await _db.SaveChangesAsync();
        }

        public async Task<TView> GetPlanDetails(int id, ServiceLanguage language) => View<TView>(await Find(id), language);

        protected static T View<T>(TPlan plan, ServiceLanguage language) where T : PlanView
        {
            var view = plan.Adapt<T>();
            view.Name = language.Localize(plan.NameEn, plan.NameAr);
            return view;
        }

        protected static List<T> Views<T>(IEnumerable<TPlan> plans, ServiceLanguage language) where T : PlanView => plans.Select(p => View<T>(p, language)).ToList();

        /// <summary>The subscriber of a number, when one is given.</summary>
        protected async Task<QuerySubAllInfoRspMsg> SubscriberOf(string msisdn) => string.IsNullOrWhiteSpace(msisdn) ? null : await _bss.Subscriber(msisdn);

        protected static PaymentType? PaymentTypeOf(QuerySubAllInfoRspMsg subscriber) => subscriber?.PaymentType.StringToEnum<PaymentType>();

        /// <summary>Whether the line's balance pays the price: a postpaid line is billed, a prepaid one needs the price.</summary>
        protected async Task<ClientBalanceDetail> Balance(string msisdn, int? clientId, decimal price)
        {
            var subscriber = await _bss.Subscriber(await _db.NumberOf(clientId, msisdn));
            var paymentType = PaymentTypeOf(subscriber).Value;
            var missing = paymentType == PaymentType.Postpaid ? 0 : Math.Max(0, price - subscriber.Balance);
            return new ClientBalanceDetail { Msisdn = subscriber.Msisdn, PaymentType = paymentType, Balance = subscriber.Balance, Price = price, MissingAmount = missing, IsBalanceEnough = missing == 0 };
        }

        /// <summary>The price of an offering: its active plan's, else the billing system's fee.</summary>
        protected async Task<decimal> PriceOf(string offeringId) =>
            (await Active().FirstOrDefaultAsync(p => p.OfferingId == offeringId))?.Price
            ?? (await Offerings()).FirstOrDefault(o => o.OfferingId == offeringId)?.Fee ?? throw new KSAException("Huawei.OfferingNotFound");
    }

    public class PrimaryPlanService : PlanServiceBase<PrimaryPlan, PrimaryPlanGridView, CreatePrimaryPlanRequest, UpdatePrimaryPlanRequest, PrimaryPlanParameters>, IPrimaryPlanService
    {
        private readonly IAccountHuaweiService _account;
        private readonly IPromoCodeService _promoCodes;

        public PrimaryPlanService(TorroRexOperationsDB db, IHttpClientFactory clients, IAccountHuaweiService account, IPromoCodeService promoCodes) : base(db, clients, "Primary")
        {
            (_account, _promoCodes) = (account, promoCodes);
        }

        public Task RefreshPrimaryPlans() => Refresh();

        Task<PrimaryPlanGridView> IPrimaryPlanService.Create(CreatePrimaryPlanRequest request) => Create(request, request.UserId);

        Task IPrimaryPlanService.Update(UpdatePrimaryPlanRequest request) => Update(request, request.UserId);

        public Task<TotalsBase> GetPlanTotals(PrimaryPlanParameters parameters) => GetTotals(parameters);

        public Task<PrimaryPlanGridView> GetPlanDetails(int id) => Get(id);

        public Task<BaseListResponse<OfferingDTO>> GetAllPrimaryOfferings() => GetAllOfferings();

        private async Task<PrimaryPlansResponse> Plans(QuerySubAllInfoRspMsg subscriber, Func<PrimaryPlan, bool> keep, ServiceLanguage language) =>
            new PrimaryPlansResponse
            {
                CurrentOfferingId = subscriber?.PrimaryOfferingId, PaymentType = PaymentTypeOf(subscriber),
                Plans = Views<PrimaryPlanGridView>((await Active().ToListAsync()).Where(keep), language)
            };

        /// <summary>The plans of the line's payment type (all, without a number), Blue or not.</summary>
        public async Task<PrimaryPlansResponse> GetAvailablePrimaryPlans(string msisdn, ServiceLanguage language, bool isBlue = false)
        {
            var subscriber = await SubscriberOf(msisdn);
            return await Plans(subscriber, p => p.IsBlue == isBlue && (subscriber == null || p.PaymentType == PaymentTypeOf(subscriber)), language);
        }

        public async Task<PrimaryPlansResponse> GetOppositePaymentTypePrimaryPlans(string msisdn, ServiceLanguage language)
        {
            var subscriber = await SubscriberOf(msisdn) ?? throw new KSAException("PhoneNumberInvalid");
            return await Plans(subscriber, p => p.PaymentType != null && p.PaymentType != PaymentTypeOf(subscriber), language);
        }

        public Task<PrimaryPlansResponse> GetOnboardingPrimaryPlans(OnBoardingPrimaryPlanRequest request, ServiceLanguage language) =>
            Plans(null, p => p.IsOnboarding && (request.PaymentType == null || p.PaymentType == request.PaymentType), language);

        public async Task<PrimaryPlanDetailsDto> GetPrimaryPlanDetails(int planId, int? clientId, ServiceLanguage language, string promoCode)
        {
            var plan = await Active().FirstOrDefaultAsync(p => p.Id == planId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var details = View<PrimaryPlanDetailsDto>(plan, language);
            (details.Description, details.PromoCode, details.DiscountedPrice) = (language.Localize(plan.DescriptionEn, plan.DescriptionAr), promoCode,
                promoCode == null ? plan.Price : await _promoCodes.DiscountedPrice(promoCode, plan.Id, plan.Price, false));
            return details;
        }

        public async Task<PrimaryPlanSubscribtionDetail> GetPrimaryPlanClientSubscribtion(string msisdn, ServiceLanguage language)
        {
            var subscriber = await _bss.Subscriber(msisdn);
            var plan = await Active().FirstOrDefaultAsync(p => p.OfferingId == subscriber.PrimaryOfferingId);
            var offering = (await Offerings()).FirstOrDefault(o => o.OfferingId == subscriber.PrimaryOfferingId);
            return new PrimaryPlanSubscribtionDetail
            {
                Msisdn = subscriber.Msisdn, OfferingId = subscriber.PrimaryOfferingId, PaymentType = subscriber.PaymentType, ActivationDate = subscriber.ActivationDate,
                PlanName = plan != null ? language.Localize(plan.NameEn, plan.NameAr) : language.Localize(offering?.Name, offering?.NameAr),
                Price = plan?.Price ?? offering?.Fee ?? 0, FreeUnits = (await _account.QueryBalanceAndFreeUnit(subscriber.Msisdn, language)).FreeUnits
            };
        }

        public async Task<ClientBalanceDetail> GetClientBalanceDetail(string msisdn, string offeringId, int? clientId, ServiceLanguage language) =>
            await Balance(msisdn, clientId, await PriceOf(offeringId));

        /// <summary>The fee of the new payment type's offering, and the bills left to pay, which must be none.</summary>
        public async Task<ChangePaymentTypeBalanceDetail> GetChangePaymentTypeOrderDetails(string msisdn, string offeringId, ServiceLanguage language)
        {
            var subscriber = await SubscriberOf(msisdn) ?? throw new KSAException("PhoneNumberInvalid");
            var offering = (await Offerings()).FirstOrDefault(o => o.OfferingId == offeringId) ?? throw new KSAException("Huawei.OfferingNotFound");
            var due = subscriber.Bills.Where(b => !b.Paid).Sum(b => b.Amount);
            return new ChangePaymentTypeBalanceDetail
            {
                Msisdn = subscriber.Msisdn, FromPaymentType = subscriber.PaymentType, ToPaymentType = offering.PaymentType?.StringToEnum<PaymentType>(), OfferingId = offeringId,
                Fee = offering.Fee, Balance = subscriber.Balance, DueAmount = due, CanChange = due == 0 && offering.PaymentType != subscriber.PaymentType
            };
        }

        public async Task<JuniorPopupRspDto> Popup(ServiceLanguage language)
        {
            var popup = await _db.PopUps.AsNoTracking().FirstOrDefaultAsync(p => p.Key == "junior" && p.IsActive) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return new JuniorPopupRspDto { Title = language.Localize(popup.TitleEn, popup.TitleAr), Body = language.Localize(popup.BodyEn, popup.BodyAr) };
        }
    }

    public class SecondaryPlanService : PlanServiceBase<SecondaryPlan, SecondaryPlanDTO, CreateSecondaryPlanRequest, UpdateSecondaryPlanRequest, SecondaryPlanParameters>, ISecondaryPlanService
    {
        private readonly IPromoCodeService _promoCodes;

        public SecondaryPlanService(TorroRexOperationsDB db, IHttpClientFactory clients, IPromoCodeService promoCodes) : base(db, clients, "Supplementary")
        {
            _promoCodes = promoCodes;
        }

        public Task RefreshSecondaryPlans() => Refresh();

        Task<SecondaryPlanDTO> ISecondaryPlanService.Create(CreateSecondaryPlanRequest request) => Create(request, request.UserId);

        Task ISecondaryPlanService.Update(UpdateSecondaryPlanRequest request) => Update(request, request.UserId);

        private IQueryable<SecondaryPlan> Query(SecondaryPlanParameters parameters, bool includeInactive, PlanType planType) =>
            Query(parameters).Where(p => p.PlanType == planType && (includeInactive || p.IsActive));

        /// <summary>The plans of a type, with the inactive ones too when asked.</summary>
        public async Task<BaseListResponse<SecondaryPlanGridView>> GetAllPlans(SecondaryPlanParameters parameters, bool includeInactive, PlanType planType)
        {
            var query = Query(parameters, includeInactive, planType);
            return new BaseListResponse<SecondaryPlanGridView>
            {
                Count = await query.CountAsync(), Data = (await query.SortBy(parameters).Page(parameters).ToListAsync()).Adapt<List<SecondaryPlanGridView>>()
            };
        }

        public async Task<TotalsBase> GetPlanTotals(SecondaryPlanParameters parameters, bool includeInactive, PlanType planType) =>
            new TotalsBase { Count = await Query(parameters, includeInactive, planType).CountAsync() };

        public Task<SecondaryPlanDTO> GetPlanDetails(int id) => Get(id);

        public Task<BaseListResponse<OfferingDTO>> GetAllSecondaryOfferings() => GetAllOfferings();

        /// <summary>Below-the-line offers from a sheet (Msisdn, OfferingId, NameEn, NameAr, Price, ExpiryDate); a number's offer of the same offering is replaced.</summary>
        public async Task ImportBTLOffersXLS(IFormFile file)
        {
            foreach (var offer in ExcelReader.Read<BTLOffer>(file))
            {
                if (string.IsNullOrWhiteSpace(offer.Msisdn) || string.IsNullOrWhiteSpace(offer.OfferingId))
                    throw new KSAException(KSAExceptionCode.Upload.InvalidFileFormat);
                offer.Msisdn = offer.Msisdn.ToSaudiNationalNumber();
                await _db.BTLOffers.Where(o => o.Msisdn == offer.Msisdn && o.OfferingId == offer.OfferingId).ExecuteDeleteAsync();
                _db.BTLOffers.Add(offer);
            }
            await _db.SaveChangesAsync();
        }

        private async Task<List<T>> Available<T>(QuerySubAllInfoRspMsg subscriber, Func<SecondaryPlan, bool> keep, ServiceLanguage language) where T : AddonsMobile
        {
            var plans = Views<T>((await Active().ToListAsync()).Where(p => keep(p) && (subscriber == null || p.PaymentType == null || p.PaymentType == PaymentTypeOf(subscriber))), language);
            plans.ForEach(p => p.IsPurchased = subscriber?.Supplementary.Any(s => s.OfferingId == p.OfferingId) == true);
            return plans;
        }

        public async Task<BaseListResponse<AddonsMobile>> GetAvailableSecondaryPlans(string msisdn, ServiceLanguage language, bool isDataPlan) =>
            (await Available<AddonsMobile>(await SubscriberOf(msisdn), p => p.PlanType == (isDataPlan ? PlanType.Data : PlanType.Addon), language)).ToListResponse();

        public async Task<SecondaryPlansResponse> GetOnBoardingSecondaryPlan(PaymentType paymentType, ServiceLanguage language, int? clientId) =>
            new SecondaryPlansResponse
            {
                Plans = Views<SecondaryPlanDTO>((await Active().ToListAsync()).Where(p => p.IsOnboarding && p.PlanType != PlanType.Roaming && (p.PaymentType == null || p.PaymentType == paymentType)), language)
            };

        /// <summary>A plan's details; a discounted offer price below the plan's is the price to pay, less a promo code's discount on the plan.</summary>
        public async Task<SecondaryPlanDetailsDto> GetSecondaryPlanDetails(int planId, int? clientId, ServiceLanguage language, string promoCode, decimal? discountOfferPrice)
        {
            var plan = await Active().FirstOrDefaultAsync(p => p.Id == planId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var details = View<SecondaryPlanDetailsDto>(plan, language);
            var price = discountOfferPrice < plan.Price ? discountOfferPrice.Value : plan.Price;
            (details.Description, details.PromoCode, details.DiscountedPrice) = (language.Localize(plan.DescriptionEn, plan.DescriptionAr), promoCode,
                promoCode == null ? price : await _promoCodes.DiscountedPrice(promoCode, plan.Id, price, true));
            return details;
        }

        public async Task<BaseListResponse<RoamingPlansMobile>> GetAvailableRoamingPlans(string msisdn, int? clientId, ServiceLanguage language) =>
            (await Available<RoamingPlansMobile>(await SubscriberOf(clientId == null ? msisdn : await _db.NumberOf(clientId, msisdn)), p => p.PlanType == PlanType.Roaming, language)).ToListResponse();

        /// <summary>The categories that have add-ons for the line.</summary>
        public async Task<BaseListResponse<CategoryDTO>> GetCategoriesForSecondaryPlans(string msisdn, ServiceLanguage language)
        {
            var categories = (await Available<AddonsMobile>(await SubscriberOf(msisdn), p => p.PlanCategoryId != null, language)).Select(p => p.PlanCategoryId).ToHashSet();
            return (await _db.PlanCategories.AsNoTracking().Where(c => categories.Contains(c.Id)).OrderBy(c => c.Order).ToListAsync())
                .Select(c => new CategoryDTO { Id = c.Id, Name = language.Localize(c.NameEn, c.NameAr) }).ToListResponse();
        }

        public async Task<ClientBalanceDetail> GetClientBalanceDetail(string msisdn, string offeringId, int? clientId, ServiceLanguage language, decimal? discountedPrice) =>
            await Balance(msisdn, clientId, discountedPrice ?? await PriceOf(offeringId));

        private IQueryable<BTLOffer> Offers(string msisdn) => _db.BTLOffers.AsNoTracking().Where(o => o.Msisdn == msisdn && o.ExpiryDate > DateTime.UtcNow);

        public async Task<List<RetentionOfferDTO>> GetRetentionOffersAsync(string msisdn, int? clientId, ServiceLanguage language) =>
            (await Offers(await _db.NumberOf(clientId, msisdn)).OrderBy(o => o.Price).ToListAsync())
                .Select(o => new RetentionOfferDTO { Id = o.Id, OfferingId = o.OfferingId, Name = language.Localize(o.NameEn, o.NameAr), Price = o.Price, ExpiryDate = o.ExpiryDate }).ToList();

        public async Task<ClientBalanceDetail> GetRetentionOfferBalanceDetail(string msisdn, int? clientId, string retentionOfferId, ServiceLanguage language)
        {
            var number = await _db.NumberOf(clientId, msisdn);
            var offer = await Offers(number).FirstOrDefaultAsync(o => o.Id.ToString() == retentionOfferId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return await Balance(number, clientId, offer.Price);
        }
    }
}
