using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.API.Models.RechargeDenominationModels;
using TorroRex.Entities.API.Models.RechargeDenominationModels.DTO;
using TorroRex.Entities.API.Models.RechargeDenominationModels.Requests;
using TorroRex.Entities.API.Models.RoamingTariffModels;
using TorroRex.Entities.API.Models.TransferDenominationModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class RechargeDenominationService : BaseService<RechargeDenomination, RechargeDenominationDTO, CreateRechargeDenominationRequest, UpdateRechargeDenominationRequest, RechargeDenominationParameters>, IRechargeDenominationService
    {
        public RechargeDenominationService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<RechargeDenominationTotals> GetRechargeDenominationTotals(RechargeDenominationParameters parameters) =>
            new RechargeDenominationTotals { Count = await Query(parameters).CountAsync() };

        public async Task<BaseListResponse<RechargeDenominationMobileDTO>> GetAll(ServiceLanguage language)
        {
            var amounts = await _db.RechargeDenominations.AsNoTracking().Where(r => r.IsActive).OrderBy(r => r.Amount).ToListAsync();
            return amounts.Select(r => new RechargeDenominationMobileDTO { Id = r.Id, Amount = r.Amount, Label = language.Localize(r.LabelEn, r.LabelAr) }).ToListResponse();
        }
    }

    public class TransferDenominationService : ITransferDenominationService
    {
        private readonly TorroRexOperationsDB _db;

        public TransferDenominationService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<BaseListResponse<TransferDenominationDTO>> GetAll() =>
            (await _db.TransferDenominations.AsNoTracking().OrderBy(t => t.Amount).ToListAsync()).Adapt<List<TransferDenominationDTO>>().ToListResponse();
    }

    public class RoamingTariffService : BaseService<RoamingTariff, RoamingTariffView, AddRoamingTariffModel, UpdateRoamingTariffModel, RoamingTariffParameters>, IRoamingTariffService
    {
        public RoamingTariffService(TorroRexOperationsDB db) : base(db)
        {
        }

        protected override IQueryable<RoamingTariff> Query(RoamingTariffParameters parameters) => base.Query(parameters).Include(t => t.Country);

        protected override async Task<RoamingTariff> Find(int id)
        {
            var tariff = await base.Find(id);
            await _db.Entry(tariff).Reference(t => t.Country).LoadAsync();
            return tariff;
        }

        public override async Task<RoamingTariffView> Update(UpdateRoamingTariffModel details, int? userId)
        {
            await base.Update(details, userId);
            return await Get(details.Id);
        }

        public async Task<RoamingTariffView> Add(AddRoamingTariffModel tariff, int? userId) => await Get((await Create(tariff, userId)).Id);

        async Task<RoamingTariffTotals> IRoamingTariffService.GetTotals(RoamingTariffParameters parameters) =>
            new RoamingTariffTotals { Count = await Query(parameters).CountAsync() };

        public async Task<BaseListResponse<RoamingTariffDTO>> GetAll(ServiceLanguage language)
        {
            var tariffs = await _db.RoamingTariffs.AsNoTracking().Include(t => t.Country).ToListAsync();
            return tariffs.Select(t => new RoamingTariffDTO
            {
                Country = language.Localize(t.Country.NameEn, t.Country.NameAr),
                CountryCode = t.Country.Code,
                Zone = t.Zone,
                OutgoingCallRate = t.OutgoingCallRate,
                IncomingCallRate = t.IncomingCallRate,
                SmsRate = t.SmsRate,
                DataRate = t.DataRate
            }).OrderBy(t => t.Country).ToListResponse();
        }
    }

    public class RoamingDetailsService : IRoamingDetailsService
    {
        private readonly TorroRexOperationsDB _db;

        public RoamingDetailsService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        private async Task<RoamingDetails> Details() => await _db.RoamingDetails.OrderBy(d => d.Id).FirstOrDefaultAsync() ?? new RoamingDetails();

        public async Task Update(UpdateRoamingDetailsRequest request)
        {
            var details = request.Adapt(await Details());
            if (details.Id == 0)
                _db.RoamingDetails.Add(details);
            await _db.SaveChangesAsync();
        }

        public async Task<RoamingDetailsDTO> Get() => (await Details()).Adapt<RoamingDetailsDTO>();

        public async Task<RoamingDetailsResponse> GetDetails(ServiceLanguage language)
        {
            var details = await Details();
            return new RoamingDetailsResponse
            {
                Title = language.Localize(details.TitleEn, details.TitleAr),
                Description = language.Localize(details.DescriptionEn, details.DescriptionAr),
                ImageUrl = details.ImageUrl
            };
        }
    }
}
