using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.BenefitsSharing;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>
    /// The free units the portal makes shareable (deleted softly), and the app's sharing of them from
    /// the client's own number to another active subscriber: the units move in the billing system and
    /// each share is kept, so that both numbers see it.
    /// </summary>
    public class SharedBenefitsService : BaseService<SharedBenefit, SharedBenefitResponse, SharedBenefitRequest, UpdateSharedBenefitRequest, SharedBenefitsParameters>, ISharedBenefitsService
    {
        private readonly HttpClient _bss;

        public SharedBenefitsService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db)
        {
            _bss = clients.CreateClient("Huawei");
        }

        protected override IQueryable<SharedBenefit> Query(SharedBenefitsParameters parameters) => base.Query(parameters).Include(b => b.FreeUnit).Where(b => !b.IsDeleted);

        protected override async Task<SharedBenefit> Find(int id) =>
            await _db.SharedBenefits.Include(b => b.FreeUnit).FirstOrDefaultAsync(b => b.Id == id && !b.IsDeleted) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        async Task<SharedBenefitResponse> ISharedBenefitsService.Create(SharedBenefitRequest request, int userId)
        {
            if (!await _db.FreeUnits.AnyAsync(f => f.Id == request.FreeUnitId))
                throw new KSAException(KSAExceptionCode.General.NotFound);
            return await Get((await Create(request, userId)).Id);
        }

        Task ISharedBenefitsService.Update(UpdateSharedBenefitRequest request, int userId) => Update(request, userId);

        public Task<SharedBenefitResponse> GetById(int id) => Get(id);

        public override async Task Delete(int id)
        {
            (await Find(id)).IsDeleted = true;
            await _db.SaveChangesAsync();
        }

        public Task<TotalsBase> GetSharedBenefitsTotals(SharedBenefitsParameters parameters) => GetTotals(parameters);

        private Task<string> Own(int clientId) => _db.LineOf(clientId, null);

        /// <summary>Another number that is an active subscriber (SharedBenefits.InvalidTransferee otherwise).</summary>
        private async Task<string> Transferee(string own, string msisdn)
        {
            var transferee = await _bss.Subscriber(msisdn);
            if (transferee.Msisdn == own || transferee.Status != "Active")
                throw new KSAException(KSAExceptionCode.SharedBenefits.InvalidTransferee);
            return transferee.Msisdn;
        }

        public async Task<SharedBenefitValidationDTO> ValidateSharing(string transfereeMsisdn, int clientId) =>
            new SharedBenefitValidationDTO { TransfereeMsisdn = await Transferee(await Own(clientId), transfereeMsisdn), IsValid = true };

        private Task<List<SharedBenefit>> Shareable() =>
            _db.SharedBenefits.AsNoTracking().Include(b => b.FreeUnit).Where(b => b.IsActive && !b.IsDeleted).OrderBy(b => b.Id).ToListAsync();

        public async Task<List<CurrentShareDTO>> GetCurrentShare(int clientId)
        {
            var units = (await _bss.Subscriber(await Own(clientId))).FreeUnits.Where(f => f.ExpiryDate > DateTime.UtcNow).ToList();
            return (await Shareable()).Select(b => new CurrentShareDTO
            {
                BenefitId = b.Id, Code = b.FreeUnit.Code, NameEn = b.FreeUnit.NameEn, NameAr = b.FreeUnit.NameAr, MinAmount = b.MinAmount, MaxAmount = b.MaxAmount,
                Available = units.Where(f => f.Code == b.FreeUnit.Code).Sum(f => f.Total - f.Used)
            }).ToList();
        }

        /// <summary>Shares an amount of an active benefit, between its least and most (General.InvalidData otherwise).</summary>
        public async Task ShareBenefits(ShareRequest request, int clientId, ServiceLanguage language)
        {
            var donor = await Own(clientId);
            var transferee = await Transferee(donor, request.TransfereeMsisdn);
            var benefit = (await Shareable()).FirstOrDefault(b => b.Id == request.BenefitId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            if (request.Amount < benefit.MinAmount || request.Amount > benefit.MaxAmount)
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            await _bss.Bss<ChangeSubInfoRspMsg>(HttpMethod.Post,
                $"subscribers/{Uri.EscapeDataString(donor)}/freeUnits/transfers?to={Uri.EscapeDataString(transferee)}&code={Uri.EscapeDataString(benefit.FreeUnit.Code)}&amount={request.Amount}");
            _db.SharedBenefitHistories.Add(new SharedBenefitHistory { Donor = donor, Transferee = transferee, FreeUnitId = benefit.FreeUnitId, Amount = request.Amount, Date = DateTime.UtcNow });
            await _db.SaveChangesAsync();
        }

        private async Task<List<BenefitDetails>> Shares(int clientId, ActionStatus? action, string other, ServiceLanguage language)
        {
            var own = await Own(clientId);
            var rows = await _db.SharedBenefitHistories.AsNoTracking().Include(h => h.FreeUnit).ThenInclude(f => f.MeasureUnit)
                .Where(h => (action != ActionStatus.Received && h.Donor == own && (other == null || h.Transferee == other))
                    || (action != ActionStatus.Sent && h.Transferee == own && (other == null || h.Donor == other)))
                .OrderByDescending(h => h.Date).ToListAsync();
            return rows.Select(h => new BenefitDetails
            {
                PhoneNumber = h.Donor == own ? h.Transferee : h.Donor, Action = h.Donor == own ? ActionStatus.Sent : ActionStatus.Received,
                Name = language.Localize(h.FreeUnit.NameEn, h.FreeUnit.NameAr),
                MeasureUnit = h.FreeUnit.MeasureUnit == null ? null : language.Localize(h.FreeUnit.MeasureUnit.NameEn, h.FreeUnit.MeasureUnit.NameAr), Amount = h.Amount, Date = h.Date
            }).ToList();
        }

        public async Task<ShareBenefitsHistoryDTO> GetSharedBenefitsHistory(SharedBenefitsHistoryParameters parameters, int clientId, ServiceLanguage language)
        {
            var numbers = (await Shares(clientId, parameters.Action, null, language)).GroupBy(d => (d.PhoneNumber, d.Action))
                .Select(g => new SharedBenefitsHistoryItem { PhoneNumber = g.Key.PhoneNumber, Action = g.Key.Action, Shares = g.Count(), LastDate = g.Max(d => d.Date.Value) }).ToList();
            return new ShareBenefitsHistoryDTO { Count = numbers.Count, Data = numbers.AsQueryable().Page(parameters).ToList() };
        }

        public Task<List<BenefitDetails>> GetBenefitHistoryDetails(BenefitsHistoryRequest request, int clientId, ServiceLanguage language) =>
            Shares(clientId, request.Action, request.PhoneNumber.ToSaudiNationalNumber(), language);

        public async Task<BenefitDetailsResponse> GetDetails(ActionStatus action, string phoneNumber, int clientId, ServiceLanguage language)
        {
            var other = phoneNumber?.ToSaudiNationalNumber();
            return new BenefitDetailsResponse
            {
                PhoneNumber = other, Action = action,
                Benefits = other == null ? new List<BenefitDetails>() : (await Shares(clientId, action, other, language)).GroupBy(d => (d.Name, d.MeasureUnit))
                    .Select(g => new BenefitDetails { PhoneNumber = other, Action = action, Name = g.Key.Name, MeasureUnit = g.Key.MeasureUnit, Amount = g.Sum(d => d.Amount) }).ToList()
            };
        }
    }

    public class BenefitService : IBenefitService
    {
        private readonly TorroRexOperationsDB _db;

        public BenefitService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        /// <summary>Removes the shareable benefits the portal deleted.</summary>
        public Task DeleteBenefitsJob() => _db.SharedBenefits.Where(b => b.IsDeleted).ExecuteDeleteAsync();
    }
}
