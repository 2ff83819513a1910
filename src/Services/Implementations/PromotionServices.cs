using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Mapster;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.AcquisitionPromoCode;
using TorroRex.Entities.API.Models.PromoCode;
using TorroRex.Entities.API.Models.PromoOffersModels;
using TorroRex.Entities.API.Models.ReferralCode.DTO;
using TorroRex.Entities.API.Models.ReferralCode.RequestModels;
using TorroRex.Entities.API.Models.ReferralCode.ResponseModels;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.OrderServices;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Exporting.Contracts;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>
    /// Promo codes: a batch's single-use codes or a pool's shared code, each for a usage context,
    /// giving a percentage off the plans it lists (primary plans, or add-ons for the Addon context).
    /// A client applies a code to a plan, may cancel it, and redeems it once; a used code is refused.
    /// </summary>
    public class PromoCodeService : IPromoCodeService
    {
        private const string Alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private readonly TorroRexOperationsDB _db;

        public PromoCodeService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public static string RandomCode(string prefix, int length) => prefix + new string(RandomNumberGenerator.GetItems<char>(Alphabet, length));

        private static bool Live(DateTime? expiry) => expiry == null || expiry > DateTime.UtcNow;

        private async Task<T> Found<T>(IQueryable<T> query) => await query.FirstOrDefaultAsync() ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<PromoCodeBatchDTO> CreateBatch(CreateBatchRequest request, string createdBy)
        {
            var batch = request.Adapt<PromoCodeBatch>();
            (batch.Prefix, batch.IsActive, batch.CreatedBy, batch.CreatedAt) = (request.Prefix.Trim().ToUpperInvariant(), true, createdBy, DateTime.UtcNow);
            _db.PromoCodeBatches.Add(batch);
            await _db.SaveChangesAsync();
            return batch.Adapt<PromoCodeBatchDTO>();
        }

        public async Task<PromoCodeBatchDTO> GetBatch(int batchId) => (await Found(_db.PromoCodeBatches.Where(b => b.Id == batchId))).Adapt<PromoCodeBatchDTO>();

        public async Task<IEnumerable<PromoCodeBatchDTO>> GetAllBatches() =>
            (await _db.PromoCodeBatches.AsNoTracking().OrderByDescending(b => b.Id).ToListAsync()).Adapt<List<PromoCodeBatchDTO>>();

        public async Task<IEnumerable<PromoCodeBatchDTO>> GetActiveBatches() =>
            (await _db.PromoCodeBatches.AsNoTracking().Where(b => b.IsActive).OrderByDescending(b => b.Id).ToListAsync()).Where(b => Live(b.ExpiryDate)).Adapt<List<PromoCodeBatchDTO>>();

        public async Task UpdateBatch(int batchId, bool isActive)
        {
            (await Found(_db.PromoCodeBatches.Where(b => b.Id == batchId))).IsActive = isActive;
            await _db.SaveChangesAsync();
        }

        private async Task<bool> PlanExists(PromoCodeUsageContext context, int planId) => context == PromoCodeUsageContext.Addon
            ? await _db.SecondaryPlans.AnyAsync(p => p.Id == planId && !p.IsDeleted) : await _db.PrimaryPlans.AnyAsync(p => p.Id == planId && !p.IsDeleted);

        /// <summary>A plan discount of a batch or a pool, of a plan of its context's kind; one already there is changed.</summary>
        private async Task<PromoCodePlan> AddPlan(int? batchId, int? poolId, int planId, decimal discount)
        {
            var context = batchId != null ? (await Found(_db.PromoCodeBatches.Where(b => b.Id == batchId))).Context : (await Found(_db.PromoCodePools.Where(p => p.Id == poolId))).Context;
            if (!await PlanExists(context, planId))
                throw new KSAException(KSAExceptionCode.General.NotFound);
            var plan = await _db.PromoCodePlans.FirstOrDefaultAsync(p => p.BatchId == batchId && p.PoolId == poolId && p.PlanId == planId);
            if (plan == null)
                _db.PromoCodePlans.Add(plan = new PromoCodePlan { BatchId = batchId, PoolId = poolId, PlanId = planId });
            (plan.DiscountPercentage, plan.IsActive) = (discount, true);
            await _db.SaveChangesAsync();
            return plan;
        }

        private async Task<List<TDto>> AddPlans<TRequest, TDto>(List<TRequest> requests, Func<TRequest, Task<TDto>> add)
        {
            if (requests == null || requests.Count == 0)
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            await using var transaction = await _db.Database.BeginTransactionAsync();
            var added = new List<TDto>();
            foreach (var request in requests)
                added.Add(await add(request));
            await transaction.CommitAsync();
            return added;
        }

        private async Task SetPlan(int id, bool? isActive)
        {
            var plan = await Found(_db.PromoCodePlans.Where(p => p.Id == id));
            if (isActive == null)
                _db.PromoCodePlans.Remove(plan);
            else
                plan.IsActive = isActive.Value;
            await _db.SaveChangesAsync();
        }

        public async Task<PromoCodeBatchPlanDTO> AddPlanDiscount(AddPlanDiscountRequest request) =>
            (await AddPlan(request.BatchId, null, request.PlanId, request.DiscountPercentage)).Adapt<PromoCodeBatchPlanDTO>();

        public async Task<IEnumerable<PromoCodeBatchPlanDTO>> AddPlanDiscounts(List<AddPlanDiscountRequest> requests) => await AddPlans(requests, AddPlanDiscount);

        public async Task<IEnumerable<PromoCodeBatchPlanDTO>> GetPlanDiscounts(int batchId) =>
            (await _db.PromoCodePlans.AsNoTracking().Where(p => p.BatchId == batchId).OrderBy(p => p.Id).ToListAsync()).Adapt<List<PromoCodeBatchPlanDTO>>();

        public Task RemovePlanDiscount(int batchPlanId) => SetPlan(batchPlanId, null);

        public Task UpdatePlanDiscountStatus(int batchPlanId, bool isActive) => SetPlan(batchPlanId, isActive);

        /// <summary>New codes of an active batch (PromoCode.BatchInactive otherwise), with the rows of their export.</summary>
        public async Task<GenerateCodesResult> GenerateCodes(GenerateCodesRequest request)
        {
            var batch = await Found(_db.PromoCodeBatches.AsNoTracking().Where(b => b.Id == request.BatchId));
            if (!batch.IsActive || !Live(batch.ExpiryDate))
                throw new KSAException(KSAExceptionCode.PromoCode.BatchInactive);
            var codes = new HashSet<string>();
            while (codes.Count < request.Count)
                codes.Add(RandomCode(batch.Prefix, 8));
            codes.ExceptWith(await _db.GeneratedPromoCodes.Where(c => codes.Contains(c.Code)).Select(c => c.Code).ToListAsync());
            return new GenerateCodesResult
            {
                BatchId = batch.Id, Codes = codes.ToList(),
                ExportModels = codes.Select(c => new PromoCodeExportModel { Code = c, Batch = batch.BatchName, Context = batch.Context.ToString(), ExpiryDate = batch.ExpiryDate }).ToList()
            };
        }

        public async Task SaveGeneratedCodes(GenerateCodesResult result)
        {
            _db.GeneratedPromoCodes.AddRange(result.Codes.Select(c => new GeneratedPromoCode { Code = c, BatchId = result.BatchId, Status = PromoCodeStatus.Available }));
            await _db.SaveChangesAsync();
        }

        public List<string> GetAvailablePrefixes() =>
            _db.PromoCodeBatches.AsNoTracking().Where(b => b.IsActive).AsEnumerable().Where(b => Live(b.ExpiryDate)).Select(b => b.Prefix).Distinct().OrderBy(p => p).ToList();

        public async Task<PromoCodePoolDTO> CreatePool(CreatePoolRequest request, string createdBy)
        {
            var pool = request.Adapt<PromoCodePool>();
            (pool.Code, pool.CreatedBy) = (request.Code.Trim().ToUpperInvariant(), createdBy);
            if (await _db.PromoCodePools.AnyAsync(p => p.Code == pool.Code) || await _db.GeneratedPromoCodes.AnyAsync(c => c.Code == pool.Code))
                throw new KSAException(KSAExceptionCode.General.AlreadyExists);
            _db.PromoCodePools.Add(pool);
            await _db.SaveChangesAsync();
            return await GetPool(pool.Id);
        }

        private async Task<List<PromoCodePoolDTO>> Pools(IQueryable<PromoCodePool> query)
        {
            var pools = (await query.AsNoTracking().OrderByDescending(p => p.Id).ToListAsync()).Adapt<List<PromoCodePoolDTO>>();
            foreach (var pool in pools)
                pool.Uses = await _db.GeneratedPromoCodes.CountAsync(c => c.PoolId == pool.Id);
            return pools;
        }

        public async Task<PromoCodePoolDTO> GetPool(int poolId) => (await Pools(_db.PromoCodePools.Where(p => p.Id == poolId))).SingleOrDefault() ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<IEnumerable<PromoCodePoolDTO>> GetAllPools() => await Pools(_db.PromoCodePools);

        public async Task<IEnumerable<PromoCodePoolDTO>> GetActivePools() => (await Pools(_db.PromoCodePools.Where(p => p.IsActive))).Where(p => Live(p.ExpiryDate));

        public async Task UpdatePool(int poolId, UpdatePoolRequest request)
        {
            request.Adapt(await Found(_db.PromoCodePools.Where(p => p.Id == poolId)));
            await _db.SaveChangesAsync();
        }

        public async Task<PromoCodePoolPlanDTO> AddPoolPlan(AddPoolPlanRequest request) =>
            (await AddPlan(null, request.PoolId, request.PlanId, request.DiscountPercentage)).Adapt<PromoCodePoolPlanDTO>();

        public async Task<IEnumerable<PromoCodePoolPlanDTO>> AddPoolPlans(List<AddPoolPlanRequest> requests) => await AddPlans(requests, AddPoolPlan);

        public async Task<IEnumerable<PromoCodePoolPlanDTO>> GetPoolPlans(int poolId) =>
            (await _db.PromoCodePlans.AsNoTracking().Where(p => p.PoolId == poolId).OrderBy(p => p.Id).ToListAsync()).Adapt<List<PromoCodePoolPlanDTO>>();

        public Task RemovePoolPlan(int poolPlanId) => SetPlan(poolPlanId, null);

        public Task UpdatePoolPlanStatus(int poolPlanId, bool isActive) => SetPlan(poolPlanId, isActive);

        /// <summary>The live batch or pool of a code: its context, and the plan discounts it gives.</summary>
        private async Task<(PromoCodeUsageContext Context, int? BatchId, PromoCodePool Pool)?> Source(string code)
        {
            code = code?.Trim().ToUpperInvariant();
            var batch = await _db.GeneratedPromoCodes.Where(c => c.Code == code && c.BatchId != null)
                .Join(_db.PromoCodeBatches, c => c.BatchId, b => b.Id, (c, b) => b).FirstOrDefaultAsync();
            if (batch != null)
                return batch.IsActive && Live(batch.ExpiryDate) ? (batch.Context, batch.Id, null) : null;
            var pool = await _db.PromoCodePools.FirstOrDefaultAsync(p => p.Code == code && p.IsActive);
            return pool != null && Live(pool.ExpiryDate) && await _db.GeneratedPromoCodes.CountAsync(c => c.PoolId == pool.Id) < pool.MaxUses ? (pool.Context, null, pool) : null;
        }

        public async Task<bool> ValidateCode(string code, PromoCodeUsageContext context) =>
            await Source(code) is { } source && source.Context == context
            && (source.Pool != null || await _db.GeneratedPromoCodes.AnyAsync(c => c.Code == code.Trim().ToUpperInvariant() && c.Status == PromoCodeStatus.Available));

        private async Task<decimal> PlanPrice(PromoCodeUsageContext context, int planId) =>
            (context == PromoCodeUsageContext.Addon ? (await _db.SecondaryPlans.FindAsync(planId))?.Price : (await _db.PrimaryPlans.FindAsync(planId))?.Price)
            ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        private async Task<decimal?> Discount(int? batchId, int? poolId, int planId) =>
            (await _db.PromoCodePlans.FirstOrDefaultAsync(p => p.BatchId == batchId && p.PoolId == poolId && p.PlanId == planId && p.IsActive))?.DiscountPercentage;

        private static ApplyPromoCodeResultDTO Priced(string code, int planId, decimal price, decimal discount) => new ApplyPromoCodeResultDTO
        {
            Code = code, PlanId = planId, OriginalPrice = price, DiscountPercentage = discount, PriceToPay = Math.Round(price * (100 - discount) / 100, 2)
        };

        public async Task<decimal> DiscountedPrice(string code, int planId, decimal price, bool addon) =>
            await Source(code) is { } source && (source.Context == PromoCodeUsageContext.Addon) == addon && await Discount(source.BatchId, source.Pool?.Id, planId) is { } discount
                ? Priced(code, planId, price, discount).PriceToPay : price;

        /// <summary>
        /// Applies a code to a plan for the client: the code must be live (PromoCode.Invalid), give a
        /// discount on the plan (PromoCode.NotApplicable) and be unused by others (PromoCode.Used).
        /// </summary>
        public async Task<object> ApplyCode(ApplyPromoCodeRequest request, int clientId, ServiceLanguage language)
        {
            var code = request.Code.Trim().ToUpperInvariant();
            var source = await Source(code) ?? throw new KSAException(KSAExceptionCode.PromoCode.Invalid);
            var discount = await Discount(source.BatchId, source.Pool?.Id, request.PlanId) ?? throw new KSAException(KSAExceptionCode.PromoCode.NotApplicable);
            var use = source.Pool == null ? await _db.GeneratedPromoCodes.FirstAsync(c => c.Code == code)
                : await _db.GeneratedPromoCodes.FirstOrDefaultAsync(c => c.PoolId == source.Pool.Id && c.ClientId == clientId);
            if (use != null && (use.Status == PromoCodeStatus.Redeemed || use.Status == PromoCodeStatus.Deleted || use.Status == PromoCodeStatus.Applied && use.ClientId != clientId))
                throw new KSAException(KSAExceptionCode.PromoCode.Used);
            if (use == null)
                _db.GeneratedPromoCodes.Add(use = new GeneratedPromoCode { Code = code, PoolId = source.Pool.Id });
            (use.Status, use.ClientId, use.PhoneNumber, use.PlanId, use.UpdatedAt) = (PromoCodeStatus.Applied, clientId, request.PhoneNumber, request.PlanId, DateTime.UtcNow);
            await _db.SaveChangesAsync();
            return Priced(code, request.PlanId, await PlanPrice(source.Context, request.PlanId), discount);
        }

        private async Task<GeneratedPromoCode> Applied(string code, int clientId) =>
            await _db.GeneratedPromoCodes.FirstOrDefaultAsync(c => c.Code == code.Trim().ToUpperInvariant() && c.ClientId == clientId && c.Status == PromoCodeStatus.Applied)
            ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        /// <summary>Takes the client's applied code off: a batch's code is free again; the plan's full price is answered.</summary>
        public async Task<ApplyPromoCodeResultDTO> CancelCode(string code, string phoneNumber, int clientId, ServiceLanguage language)
        {
            var use = await Applied(code, clientId);
            var context = use.BatchId != null ? (await _db.PromoCodeBatches.FindAsync(use.BatchId)).Context : (await _db.PromoCodePools.FindAsync(use.PoolId)).Context;
            var planId = use.PlanId ?? 0;
            if (use.PoolId != null)
                _db.GeneratedPromoCodes.Remove(use);
            else
                (use.Status, use.ClientId, use.PhoneNumber, use.PlanId, use.UpdatedAt) = (PromoCodeStatus.Available, null, null, null, DateTime.UtcNow);
            await _db.SaveChangesAsync();
            return Priced(use.Code, planId, await PlanPrice(context, planId), 0);
        }

        public async Task RedeemPromo(string code, string phoneNumber, int clientId)
        {
            var use = await Applied(code, clientId);
            (use.Status, use.UpdatedAt) = (PromoCodeStatus.Redeemed, DateTime.UtcNow);
            await _db.SaveChangesAsync();
        }

        /// <summary>The client's batch code is withdrawn unless redeemed; a pool code's applied uses by the client and the number are removed.</summary>
        public async Task DeletePromo(string code, string phoneNumber, int clientId)
        {
            code = code.Trim().ToUpperInvariant();
            var uses = await _db.GeneratedPromoCodes.Where(c => c.Code == code && c.ClientId == clientId && c.Status != PromoCodeStatus.Redeemed && (c.BatchId != null || c.PhoneNumber == phoneNumber)).ToListAsync();
            if (uses.Count == 0)
                throw new KSAException(KSAExceptionCode.General.NotFound);
            foreach (var use in uses)
                if (use.BatchId != null)
                    use.Status = PromoCodeStatus.Deleted;
                else
                    _db.GeneratedPromoCodes.Remove(use);
            await _db.SaveChangesAsync();
        }
    }

    public class ExcelExportService : IExcelExportService
    {
        public byte[] ExportV2<T>(string sheetName, IEnumerable<T> rows) => ExcelWriter.Write(rows, sheetName);
    }

    /// <summary>Promotions: an add-on given free to a number that applies the promotion's code and then redeems it, once.</summary>
    public class PromoOffersService : IPromoOffersService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _bss;

        public PromoOffersService(TorroRexOperationsDB db, IHttpClientFactory clients)
        {
            _db = db;
            _bss = clients.CreateClient("Huawei");
        }

        public async Task AddPromotions(InsertPromotionRequest request)
        {
            var promotion = request.Adapt<Promotion>();
            promotion.Code = request.Code.Trim().ToUpperInvariant();
            if (await _db.Promotions.AnyAsync(p => p.Code == promotion.Code))
                throw new KSAException(KSAExceptionCode.General.AlreadyExists);
            _db.Promotions.Add(promotion);
            await _db.SaveChangesAsync();
        }

        public async Task<PromoOffersDTO> GetOffers(int clientId, string msisdn, ServiceLanguage language)
        {
            msisdn = await _db.LineOf(clientId, msisdn);
            return new PromoOffersDTO
            {
                Msisdn = msisdn,
                Offers = (await _db.PromotionRedemptions.AsNoTracking().Include(r => r.Promotion).Where(r => r.Msisdn == msisdn).OrderByDescending(r => r.Id).ToListAsync())
                    .Select(r => new PromoOfferDTO { Code = r.Promotion.Code, OfferingId = r.Promotion.OfferingId, Name = language.Localize(r.Promotion.NameEn, r.Promotion.NameAr),
                        EndDate = r.Promotion.EndDate, Status = r.Status.ToString() }).ToList()
            };
        }

        private async Task<(PromotionRedemption Redemption, Promotion Promotion, string Msisdn)> Redemption(RedeemPromoCodeRequest request, int clientId)
        {
            var msisdn = await _db.LineOf(clientId, request.Msisdn);
            var code = request.Code.Trim().ToUpperInvariant();
            var promotion = await _db.Promotions.FirstOrDefaultAsync(p => p.Code == code && p.StartDate <= DateTime.UtcNow && p.EndDate > DateTime.UtcNow)
                ?? throw new KSAException(KSAExceptionCode.PromoCode.Invalid);
            return (await _db.PromotionRedemptions.FirstOrDefaultAsync(r => r.PromotionId == promotion.Id && r.Msisdn == msisdn), promotion, msisdn);
        }

        public async Task<PromoOffersDTO> ApplyPromoCode(RedeemPromoCodeRequest request, int clientId, ServiceLanguage language)
        {
            var (redemption, promotion, msisdn) = await Redemption(request, clientId);
            if (redemption?.Status == PromoCodeStatus.Redeemed)
                throw new KSAException(KSAExceptionCode.PromoCode.Used);
            if (redemption == null)
            {
                _db.PromotionRedemptions.Add(new PromotionRedemption { PromotionId = promotion.Id, Msisdn = msisdn, ClientId = clientId, Status = PromoCodeStatus.Applied, Date = DateTime.UtcNow });
                await _db.SaveChangesAsync();
            }
            return await GetOffers(clientId, msisdn, language);
        }

        public async Task RedeemCode(RedeemPromoCodeRequest request, int clientId)
        {
            var (redemption, promotion, msisdn) = await Redemption(request, clientId);
            if (redemption?.Status != PromoCodeStatus.Applied)
                throw new KSAException(redemption == null ? KSAExceptionCode.General.NotFound : KSAExceptionCode.PromoCode.Used);
            await _bss.Bss<RetrieveOrderRspMsg>(HttpMethod.Post, $"subscribers/{Uri.EscapeDataString(msisdn)}/supplementary?offeringId={Uri.EscapeDataString(promotion.OfferingId)}&free=true");
            (redemption.Status, redemption.Date) = (PromoCodeStatus.Redeemed, DateTime.UtcNow);
            await _db.SaveChangesAsync();
        }
    }

    /// <summary>Codes that take an amount off the client's open, unpaid order; the order's price is answered with each change.</summary>
    public abstract class OrderCodeServiceBase
    {
        protected readonly TorroRexOperationsDB _db;

        protected OrderCodeServiceBase(TorroRexOperationsDB db)
        {
            _db = db;
        }

        protected async Task<OtoOrder> OpenOrder(int clientId, string orderId) =>
            await _db.OtoOrders.Where(o => o.ClientId == clientId && !o.IsPaid && o.Status != OrderOtoStatus.Cancelled && (orderId == null || o.OrderId == orderId))
                .OrderByDescending(o => o.Id).FirstOrDefaultAsync() ?? throw new KSAException(KSAExceptionCode.PromoCode.NoOpenOrder);

        /// <summary>The order a code was applied to, while it can still change: unpaid and not cancelled (PromoCode.NoOpenOrder).</summary>
        protected async Task<OtoOrder> StillOpen(int? orderId) =>
            await _db.OtoOrders.FirstOrDefaultAsync(o => o.Id == orderId && !o.IsPaid && o.Status != OrderOtoStatus.Cancelled) ?? throw new KSAException(KSAExceptionCode.PromoCode.NoOpenOrder);

        protected async Task<T> Priced<T>(OtoOrder order, string code, ServiceLanguage language) where T : ReferralCodeDTO, new()
        {
            var discounts = await _db.AcquisitionPromoCodes.Where(c => c.OrderId == order.Id).SumAsync(c => c.AppliedAmount)
                + await _db.ReferralCodeLogs.Where(l => l.OrderId == order.Id && l.Status == PromoCodeStatus.Applied).SumAsync(l => l.Discount);
            return new T
            {
                Code = code, OrderId = order.OrderId, PriceToPay = order.Amount, Totals = order.Amount + discounts,
                ReceiptFields = new List<ReceiptField> { new ReceiptField { Name = language.Localize("Order", "الطلب"), Value = order.Amount + discounts },
                    new ReceiptField { Name = language.Localize("Discount", "الخصم"), Value = -discounts } },
                DepositText = language.Localize($"You pay {order.Amount:0.00} SAR", $"المبلغ المطلوب {order.Amount:0.00} ريال")
            };
        }

        /// <summary>Takes an amount off the order, no more than it costs, and gives the amount taken.</summary>
        protected static decimal Take(OtoOrder order, decimal amount)
        {
            var taken = Math.Min(amount, order.Amount);
            order.Amount -= taken;
            return taken;
        }
    }

    public class AcquisitionPromoCodeService : OrderCodeServiceBase, IAcquisitionPromoCodeService
    {
        public AcquisitionPromoCodeService(TorroRexOperationsDB db) : base(db)
        {
        }

        /// <summary>Codes from a sheet (Code, DiscountAmount, and Prefix, else the code's letters before its first digit); the new ones are answered.</summary>
        public async Task<List<string>> AddPromoCodes(IFormFile file)
        {
            var codes = ExcelReader.Read<AcquisitionPromoCode>(file).Where(c => !string.IsNullOrWhiteSpace(c.Code) && c.DiscountAmount > 0).ToList();
            codes.ForEach(c => (c.Code, c.Prefix) = (c.Code.Trim().ToUpperInvariant(), (c.Prefix ?? new string(c.Code.Trim().TakeWhile(char.IsLetter).ToArray())).ToUpperInvariant()));
            var known = await _db.AcquisitionPromoCodes.Where(c => codes.Select(n => n.Code).Contains(c.Code)).Select(c => c.Code).ToListAsync();
            var added = codes.Where(c => !known.Contains(c.Code)).GroupBy(c => c.Code).Select(g => g.First()).ToList();
            _db.AcquisitionPromoCodes.AddRange(added);
            await _db.SaveChangesAsync();
            return added.Select(c => c.Code).ToList();
        }

        public List<string> GetAvailablePrefixes() => _db.AcquisitionPromoCodes.AsNoTracking().Where(c => c.ClientId == null).Select(c => c.Prefix).Distinct().OrderBy(p => p).ToList();

        public async Task<AcquisitionPromoCodeDTO> ApplyPromoCode(ReferralCodeReq request, int clientId, ServiceLanguage language)
        {
            var code = await _db.AcquisitionPromoCodes.FirstOrDefaultAsync(c => c.Code == request.Code.Trim().ToUpperInvariant()) ?? throw new KSAException(KSAExceptionCode.PromoCode.Invalid);
            if (code.ClientId != null)
                throw new KSAException(KSAExceptionCode.PromoCode.Used);
            var order = await OpenOrder(clientId, request.OrderId);
            (code.ClientId, code.OrderId, code.AppliedAmount) = (clientId, order.Id, Take(order, code.DiscountAmount));
            await _db.SaveChangesAsync();
            return await Priced<AcquisitionPromoCodeDTO>(order, code.Code, language);
        }

        public async Task<AcquisitionPromoCodeDTO> CancelPromoCode(ReferralCodeReq request, int clientId, ServiceLanguage language)
        {
            var code = await _db.AcquisitionPromoCodes.FirstOrDefaultAsync(c => c.Code == request.Code.Trim().ToUpperInvariant() && c.ClientId == clientId)
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var order = await StillOpen(code.OrderId);
            order.Amount += code.AppliedAmount;
            (code.ClientId, code.OrderId, code.AppliedAmount) = (null, null, 0);
            await _db.SaveChangesAsync();
            return await Priced<AcquisitionPromoCodeDTO>(order, code.Code, language);
        }
    }

    /// <summary>
    /// Referral: each number has its own code; another client applies it once to its open order and gets
    /// the terms' discount, and the code's owner sees it among its members, each worth the terms' reward.
    /// </summary>
    public class ReferralCodeLogService : OrderCodeServiceBase, IReferralCodeLogService
    {
        private readonly HttpClient _bss;

        public ReferralCodeLogService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db)
        {
            _bss = clients.CreateClient("Huawei");
        }

        public async Task<string> GenerateReferralCode(string msisdn, int clientId)
        {
            msisdn = await _db.LineOf(clientId, msisdn);
            var code = await _db.ClientReferralCodes.FirstOrDefaultAsync(c => c.Msisdn == msisdn);
            if (code == null)
            {
                _db.ClientReferralCodes.Add(code = new ClientReferralCode { Msisdn = msisdn, Code = PromoCodeService.RandomCode(Common.Constants.General.ReferralCodePrefix, 6) });
                await _db.SaveChangesAsync();
            }
            return code.Code;
        }

        /// <summary>A number may refer when it is one of the client's lines and active.</summary>
        public async Task<ReferralEligibiltyRsp> IsEligibleToReferr(string msisdn, int clientId)
        {
            var eligible = await _db.Owns(clientId, msisdn) && (await _bss.Subscriber(msisdn)).Status == "Active";
            return new ReferralEligibiltyRsp { IsEligible = eligible, Code = eligible ? await GenerateReferralCode(msisdn, clientId) : null };
        }

        private Task<ReferralCodeTerms> Terms() => _db.ReferralCodeTerms.AsNoTracking().OrderBy(t => t.Id).FirstAsync();

        /// <summary>Another's code (PromoCode.Invalid for an unknown or the client's own), once per client (PromoCode.Used).</summary>
        public async Task<ReferralCodeDTO> ApplyReferralCode(ReferralCodeReq request, int clientId, ServiceLanguage language)
        {
            var code = await _db.ClientReferralCodes.FirstOrDefaultAsync(c => c.Code == request.Code.Trim().ToUpperInvariant());
            if (code == null || await _db.Owns(clientId, code.Msisdn))
                throw new KSAException(KSAExceptionCode.PromoCode.Invalid);
            if (await _db.ReferralCodeLogs.AnyAsync(l => l.RefereeClientId == clientId && l.Status != PromoCodeStatus.Deleted))
                throw new KSAException(KSAExceptionCode.PromoCode.Used);
            var order = await OpenOrder(clientId, request.OrderId);
            _db.ReferralCodeLogs.Add(new ReferralCodeLog
            {
                Code = code.Code, ReferrerMsisdn = code.Msisdn, RefereeClientId = clientId, OrderId = order.Id, Discount = Take(order, (await Terms()).DiscountAmount),
                Status = PromoCodeStatus.Applied, Date = DateTime.UtcNow
            });
            await _db.SaveChangesAsync();
            return await Priced<ReferralCodeDTO>(order, code.Code, language);
        }

        public async Task<ReferralCodeDTO> CancelReferralCode(ReferralCodeReq request, int clientId, ServiceLanguage language)
        {
            var log = await _db.ReferralCodeLogs.FirstOrDefaultAsync(l => l.Code == request.Code.Trim().ToUpperInvariant() && l.RefereeClientId == clientId && l.Status == PromoCodeStatus.Applied)
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var order = await StillOpen(log.OrderId);
            order.Amount += log.Discount;
            log.Status = PromoCodeStatus.Deleted;
            await _db.SaveChangesAsync();
            return await Priced<ReferralCodeDTO>(order, log.Code, language);
        }

        public async Task<MembersDetailsResponse> MembersDetails(int clientId, ServiceLanguage language)
        {
            var own = await _db.LineOf(clientId, null);
            var code = (await _db.ClientReferralCodes.AsNoTracking().FirstOrDefaultAsync(c => c.Msisdn == own))?.Code;
            var members = await _db.ReferralCodeLogs.AsNoTracking().Where(l => l.ReferrerMsisdn == own && l.Status != PromoCodeStatus.Deleted).OrderByDescending(l => l.Id)
                .Join(_db.Clients, l => l.RefereeClientId, c => c.Id, (l, c) => new ReferralMember { Msisdn = c.PhoneNumber, Status = l.Status.ToString(), Date = l.Date }).ToListAsync();
            return new MembersDetailsResponse { Code = code, Count = members.Count, Members = members, Rewards = members.Count * (await Terms()).RewardAmount };
        }
    }

    public class ReferralCodeTermsService : IReferralCodeTermsService
    {
        private readonly TorroRexOperationsDB _db;

        public ReferralCodeTermsService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<ReferralCodeTermsRsp> GetTerms(ServiceLanguage language)
        {
            var terms = await _db.ReferralCodeTerms.AsNoTracking().OrderBy(t => t.Id).FirstAsync();
            return new ReferralCodeTermsRsp { Terms = language.Localize(terms.TermsEn, terms.TermsAr), DiscountAmount = terms.DiscountAmount, RewardAmount = terms.RewardAmount };
        }
    }

    /// <summary>Referral codes given to numbers from a sheet (Msisdn, Code); each row is answered with its code or why it was refused.</summary>
    public class ClientReferralCodeInfoService : IClientReferralCodeInfoService
    {
        private readonly TorroRexOperationsDB _db;

        public ClientReferralCodeInfoService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<List<KeyValuePair<string, string>>> Upload(IFormFile file)
        {
            var result = new List<KeyValuePair<string, string>>();
            foreach (var row in ExcelReader.Read<ClientReferralCode>(file))
            {
                var (msisdn, code) = (row.Msisdn?.ToSaudiNationalNumber(), row.Code?.Trim().ToUpperInvariant());
                if (string.IsNullOrEmpty(msisdn) || code?.StartsWith(Common.Constants.General.ReferralCodePrefix) != true
                    || await _db.ClientReferralCodes.AnyAsync(c => c.Code == code && c.Msisdn != msisdn))
                {
                    result.Add(new KeyValuePair<string, string>(row.Msisdn, "Refused"));
                    continue;
                }
                var existing = await _db.ClientReferralCodes.FirstOrDefaultAsync(c => c.Msisdn == msisdn);
                if (existing == null)
                    _db.ClientReferralCodes.Add(new ClientReferralCode { Msisdn = msisdn, Code = code });
                else
                    existing.Code = code;
                await _db.SaveChangesAsync();
                result.Add(new KeyValuePair<string, string>(msisdn, code));
            }
            return result;
        }
    }
}
