using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.BlacklistedNationalIDModels;
using TorroRex.Entities.API.Models.Commitment.Responses;
using TorroRex.Entities.API.Models.CommitmentModels;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.InterestModels;
using TorroRex.Entities.API.Models.MappingModels;
using TorroRex.Entities.API.Models.OfferModels.Models;
using TorroRex.Entities.API.Models.OfferModels.Requests;
using TorroRex.Entities.API.Models.ValueAddedInfo;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class BlacklistedNationalIDService : BaseService<BlacklistedNationalID, BlacklistedNationalIDDTO, CreateBlacklistedNationalIDRequest, UpdateBlacklistedNationalIDRequest, WebParameters>, IBlacklistedNationalIDService
    {
        public BlacklistedNationalIDService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<BlacklistedNationalIDDTO> GetByNationalID(string nationalId) =>
            (await _db.BlacklistedNationalIDs.AsNoTracking().FirstOrDefaultAsync(b => b.NationalId == nationalId)
            ?? throw new KSAException(KSAExceptionCode.General.NotFound)).Adapt<BlacklistedNationalIDDTO>();

        public Task<bool> IsBlackListed(string nationalId) => _db.BlacklistedNationalIDs.AnyAsync(b => b.NationalId == nationalId);

        public override async Task<BlacklistedNationalIDDTO> Create(CreateBlacklistedNationalIDRequest request, int? userId)
        {
            if (await IsBlackListed(request.NationalId))
                throw new KSAException(KSAExceptionCode.General.AlreadyExists);
            return await base.Create(request, userId);
        }

        public Task<BaseListResponse<BlacklistedNationalIDDTO>> GetAll()
        {
            var all = new WebParameters();
            all.StripPaging();
            return GetAll(all);
        }

        public Task<TotalsBase> GetBlackListedNationalIDTotals(WebParameters parameters) => GetTotals(parameters);
    }

    public class MappingService : BaseService<NumberCategoryMapping, NumberCategoryMappingDto, NumberCategoryMappingRequest, NumberCategoryMappingRequest, NumberCategoryMappingParameters>, IMappingService
    {
        public MappingService(TorroRexOperationsDB db) : base(db)
        {
        }

        public Task<BaseListResponse<NumberCategoryMappingDto>> GetNumberCategories(NumberCategoryMappingParameters parameters) => GetAll(parameters);

        public Task<NumberCategoryMappingDto> GetNumberCategoryMapping(int id) => Get(id);

        public Task<NumberCategoryMappingDto> AddNumberCategoryMapping(NumberCategoryMappingRequest request) => Create(request);

        public Task<NumberCategoryMappingDto> UpdateNumberCategoryMapping(NumberCategoryMappingRequest request) => Update(request);

        public Task DeleteNumberCategoryMapping(int id) => Delete(id);
    }

    public class ValueAddedService : BaseService<ValueAdded, ValueAddedResponse, CreateValueAdded, UpdateValueAddedRequest, ValueAddedParameters>, IValueAddedService
    {
        public ValueAddedService(TorroRexOperationsDB db) : base(db)
        {
        }

        public override async Task<ValueAddedResponse> Create(CreateValueAdded request, int? userId)
        {
            if (await _db.ValueAddeds.AnyAsync(v => v.Type == request.Type))
                throw new KSAException(KSAExceptionCode.General.AlreadyExists);
            return await base.Create(request, userId);
        }

        public async Task<ValueAddedResponse> GetValueAdded(ValueAddedType type) =>
            (await _db.ValueAddeds.AsNoTracking().FirstOrDefaultAsync(v => v.Type == type) ?? throw new KSAException(KSAExceptionCode.General.NotFound)).Adapt<ValueAddedResponse>();

        public ValueAddedType[] GetTypes() => Enum.GetValues<ValueAddedType>();

        public Task<TotalsBase> GetValueAddedTotals(ValueAddedParameters parameters) => GetTotals(parameters);
    }

    public class InterestService : BaseService<Interest, InterestDetailsView, InterestDTO, InterestDetailsView, InterestParameters>, IInterestService
    {
        public InterestService(TorroRexOperationsDB db) : base(db)
        {
        }

        public Task<InterestDetailsView> EditDetails(int id, InterestDTO details, int userId)
        {
            var edit = details.Adapt<InterestDetailsView>();
            edit.Id = id;
            return Update(edit, userId);
        }

        public Task<InterestDetailsView> AddInterest(InterestDTO details, int userId) => Create(details, userId);

        public async Task SaveSelected(ClientInterestsRequest request, int clientId)
        {
            var chosen = await _db.Interests.Where(i => request.InterestIds.Contains(i.Id)).Select(i => i.Id).ToListAsync();
            _db.ClientInterests.RemoveRange(_db.ClientInterests.Where(c => c.ClientId == clientId));
            _db.ClientInterests.AddRange(chosen.Select(id => new ClientInterest { ClientId = clientId, InterestId = id }));
            await _db.SaveChangesAsync();
        }
    }

    public class OfferService : BaseService<Offer, OfferModel, AddOfferRequest, UpdateOfferRequest, OfferParameters>, IOfferService
    {
        private readonly IOfferingHuaweiService _offeringHuaweiService;

        public OfferService(TorroRexOperationsDB db, IOfferingHuaweiService offeringHuaweiService) : base(db)
        {
            _offeringHuaweiService = offeringHuaweiService;
        }

        public async Task<string> ChangePrimaryOffering(ChangeOfferingRequest request, int clientId, ServiceLanguage language, SessionTokenType deviceType) =>
            (await _offeringHuaweiService.ChangePrimaryOffering(await _db.LineOf(clientId, request.PhoneNumber), request.OfferingId)).OrderId;

        public async Task<ChangePrimaryOfferingResponse.SubscriptionInNewPlanResponse> NewPlanSubscription(ChangeOfferingRequest request, int clientId, ServiceLanguage language)
        {
            var order = await _offeringHuaweiService.ChangePrimaryOffering(await _db.LineOf(clientId, request.PhoneNumber), request.OfferingId);
            return new ChangePrimaryOfferingResponse.SubscriptionInNewPlanResponse { OrderId = order.OrderId, OfferingId = request.OfferingId, Status = order.Status };
        }

        public async Task<ChangeSupplementaryOfferingResponseDTO> ChangeSupplementaryOffering(ChangeOfferingRequest request, int clientId, ServiceLanguage serviceLanguage)
        {
            var order = await _offeringHuaweiService.AddSupplementaryOffering(await _db.LineOf(clientId, request.PhoneNumber), request.OfferingId);
            return new ChangeSupplementaryOfferingResponseDTO { OrderId = order.OrderId, OfferingId = request.OfferingId, Status = order.Status };
        }

        public async Task ChangePaymentType(ChangePaymentTypeRequest request, int clientId, ServiceLanguage language, SessionTokenType deviceType)
        {
            await ValidateChangePaymentType(request, clientId, language);
            await _offeringHuaweiService.ChangePaymentType(request.PhoneNumber, request.PaymentType, request.OfferingId);
            var msisdn = request.PhoneNumber.ToSaudiNationalNumber();
            await _db.ClientLines.Where(l => l.ClientId == clientId && l.Msisdn == msisdn).ExecuteUpdateAsync(l => l.SetProperty(x => x.PaymentType, request.PaymentType));
        }

        public async Task ValidateChangePaymentType(ValidateChangePaymentTypeRequest request, int clientId, ServiceLanguage language)
        {
            request.PhoneNumber = await _db.LineOf(clientId, request.PhoneNumber);
            var subscriber = await _offeringHuaweiService.QuerySubscriber(request.PhoneNumber);
            if (subscriber.PaymentType == request.PaymentType.ToString())
                throw new KSAException("Huawei.SamePaymentType");
            if (subscriber.Bills.Any(b => !b.Paid))
                throw new KSAException("Huawei.UnpaidBills");
        }

        public Task<OfferModel> AddOffer(AddOfferRequest request, int? userId) => Create(request, userId);

        public Task<BaseListResponse<OfferGridModel>> GetGrid(OfferParameters parameters) => GetList<OfferGridModel>(parameters);

        public Task<OfferModel> GetOffer(int id) => Get(id);

        public Task<OfferModel> UpdateOffer(UpdateOfferRequest request, int? userId) => Update(request, userId);

        private IQueryable<Offer> Current()
        {
            var now = DateTime.UtcNow;
            return _db.Offers.AsNoTracking().Where(o => o.IsActive && (o.StartDate == null || o.StartDate <= now) && (o.EndDate == null || o.EndDate >= now));
        }

        public async Task<MobileOfferModel> GetOfferForMobile(int id, ServiceLanguage language)
        {
            var offer = await Current().FirstOrDefaultAsync(o => o.Id == id) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return new MobileOfferModel
            {
                Id = offer.Id,
                Title = language.Localize(offer.TitleEn, offer.TitleAr),
                Description = language.Localize(offer.DescriptionEn, offer.DescriptionAr),
                ImageUrl = offer.ImageUrl,
                Price = offer.Price,
                EndDate = offer.EndDate
            };
        }

        public async Task<BaseListResponse<MobileOfferPreviewModel>> GetOffersForMobile(MobileOfferParameters parameters, ServiceLanguage language)
        {
            var offers = await Current().OrderByDescending(o => o.Id).Page(parameters).ToListAsync();
            return new BaseListResponse<MobileOfferPreviewModel>
            {
                Count = await Current().CountAsync(),
                Data = offers.Select(o => new MobileOfferPreviewModel { Id = o.Id, Title = language.Localize(o.TitleEn, o.TitleAr), ImageUrl = o.ImageUrl, Price = o.Price }).ToList()
            };
        }
    }

    public class CommitmentService : BaseService<Commitment, CommitmentDTO, BaseCommitmentRequest, BaseCommitmentRequest, CommitmentParameters>, ICommitmentService
    {
        public CommitmentService(TorroRexOperationsDB db) : base(db)
        {
        }

        /// <summary>The commitments the parameters filter, a number looked for in the national form they are kept in.</summary>
        protected override IQueryable<Commitment> Query(CommitmentParameters parameters)
        {
            parameters.Msisdn = parameters.Msisdn?.ToSaudiNationalNumber();
            return base.Query(parameters);
        }

        Task<BaseListResponse<CommitmentGridView>> ICommitmentService.GetAll(CommitmentParameters parameters) => GetList<CommitmentGridView>(parameters);

        public Task<TotalsBase> GetCommitmentTotals(CommitmentParameters parameters) => GetTotals(parameters);

        public async Task ImportFromExcel(Microsoft.AspNetCore.Http.IFormFile file)
        {
            var rows = Common.Helpers.ExcelReader.Read<BaseCommitmentRequest>(file);
            if (rows.Any(r => string.IsNullOrWhiteSpace(r.Msisdn)))
                throw new KSAException(KSAExceptionCode.Upload.InvalidFileFormat);
            foreach (var row in rows)
            {
                var commitment = (await OfClient(row)).Adapt<Commitment>();
                commitment.Id = 0;
                _db.Commitments.Add(commitment);
            }
            await _db.SaveChangesAsync();
        }

        /// <summary>The request with its number in national form and, where none is given, the client that holds that number.</summary>
        private async Task<BaseCommitmentRequest> OfClient(BaseCommitmentRequest request)
        {
            request.Msisdn = request.Msisdn.ToSaudiNationalNumber();
            request.ClientId ??= await _db.Clients.Where(c => c.PhoneNumber == request.Msisdn).Select(c => (int?)c.Id).FirstOrDefaultAsync();
            return request;
        }

        public override async Task<CommitmentDTO> Create(BaseCommitmentRequest request, int? userId) => await base.Create(await OfClient(request), userId);

        public override async Task<CommitmentDTO> Update(BaseCommitmentRequest request, int? userId) => await base.Update(await OfClient(request), userId);

        async Task<CommitmentGridView> ICommitmentService.Get(int id) => (await Find(id)).Adapt<CommitmentGridView>();

        public async Task<CommitmentView> GetCommitmentByMsisdnAndClientId(string msisdn, int? clientId, ServiceLanguage language, DateTime? asOf)
        {
            var date = asOf ?? DateTime.UtcNow;
            msisdn = msisdn.ToSaudiNationalNumber();
            var commitment = await _db.Commitments.AsNoTracking().Where(c => c.Msisdn == msisdn && c.ClientId == clientId)
                .OrderByDescending(c => c.EndDate).FirstOrDefaultAsync() ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var remaining = commitment.EndDate <= date ? 0 : (commitment.EndDate.Year - date.Year) * 12 + commitment.EndDate.Month - date.Month + (commitment.EndDate.Day > date.Day ? 1 : 0);
            return new CommitmentView
            {
                Msisdn = commitment.Msisdn,
                Description = language.Localize(commitment.DescriptionEn, commitment.DescriptionAr),
                StartDate = commitment.StartDate,
                EndDate = commitment.EndDate,
                MonthlyAmount = commitment.MonthlyAmount,
                RemainingMonths = remaining,
                EarlyTerminationFee = remaining == 0 ? 0 : commitment.EarlyTerminationFee
            };
        }
    }
}
