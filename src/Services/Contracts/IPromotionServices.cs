using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using TorroRex.Entities.API.Models.AcquisitionPromoCode;
using TorroRex.Entities.API.Models.PromoCode;
using TorroRex.Entities.API.Models.PromoOffersModels;
using TorroRex.Entities.API.Models.ReferralCode.DTO;
using TorroRex.Entities.API.Models.ReferralCode.RequestModels;
using TorroRex.Entities.API.Models.ReferralCode.ResponseModels;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IPromoCodeService
    {
        Task<PromoCodeBatchDTO> CreateBatch(CreateBatchRequest request, string createdBy);
        Task<PromoCodeBatchDTO> GetBatch(int batchId);
        Task<IEnumerable<PromoCodeBatchDTO>> GetAllBatches();
        Task<IEnumerable<PromoCodeBatchDTO>> GetActiveBatches();
        Task UpdateBatch(int batchId, bool isActive);
        Task<PromoCodeBatchPlanDTO> AddPlanDiscount(AddPlanDiscountRequest request);
        Task<IEnumerable<PromoCodeBatchPlanDTO>> AddPlanDiscounts(List<AddPlanDiscountRequest> requests);
        Task<IEnumerable<PromoCodeBatchPlanDTO>> GetPlanDiscounts(int batchId);
        Task RemovePlanDiscount(int batchPlanId);
        Task UpdatePlanDiscountStatus(int batchPlanId, bool isActive);
        Task<GenerateCodesResult> GenerateCodes(GenerateCodesRequest request);
        Task SaveGeneratedCodes(GenerateCodesResult result);
        List<string> GetAvailablePrefixes();
        Task<bool> ValidateCode(string code, PromoCodeUsageContext context);
        Task<PromoCodePoolDTO> CreatePool(CreatePoolRequest request, string createdBy);
        Task<PromoCodePoolDTO> GetPool(int poolId);
        Task<IEnumerable<PromoCodePoolDTO>> GetAllPools();
        Task<IEnumerable<PromoCodePoolDTO>> GetActivePools();
        Task UpdatePool(int poolId, UpdatePoolRequest request);
        Task<PromoCodePoolPlanDTO> AddPoolPlan(AddPoolPlanRequest request);
        Task<IEnumerable<PromoCodePoolPlanDTO>> AddPoolPlans(List<AddPoolPlanRequest> requests);
        Task<IEnumerable<PromoCodePoolPlanDTO>> GetPoolPlans(int poolId);
        Task RemovePoolPlan(int poolPlanId);
        Task UpdatePoolPlanStatus(int poolPlanId, bool isActive);
        Task<object> ApplyCode(ApplyPromoCodeRequest request, int clientId, ServiceLanguage language);
        Task<ApplyPromoCodeResultDTO> CancelCode(string code, string phoneNumber, int clientId, ServiceLanguage language);
        Task RedeemPromo(string code, string phoneNumber, int clientId);
        Task DeletePromo(string code, string phoneNumber, int clientId);
        Task<decimal> DiscountedPrice(string code, int planId, decimal price, bool addon);
    }

    public interface IPromoOffersService
    {
        Task<PromoOffersDTO> GetOffers(int clientId, string msisdn, ServiceLanguage language);
        Task<PromoOffersDTO> ApplyPromoCode(RedeemPromoCodeRequest request, int clientId, ServiceLanguage language);
        Task RedeemCode(RedeemPromoCodeRequest request, int clientId);
        Task AddPromotions(InsertPromotionRequest request);
    }

    public interface IAcquisitionPromoCodeService
    {
        Task<AcquisitionPromoCodeDTO> ApplyPromoCode(ReferralCodeReq request, int clientId, ServiceLanguage language);
        Task<AcquisitionPromoCodeDTO> CancelPromoCode(ReferralCodeReq request, int clientId, ServiceLanguage language);
        Task<List<string>> AddPromoCodes(IFormFile file);
        List<string> GetAvailablePrefixes();
    }

    public interface IReferralCodeLogService
    {
        Task<ReferralEligibiltyRsp> IsEligibleToReferr(string msisdn, int clientId);
        Task<ReferralCodeDTO> ApplyReferralCode(ReferralCodeReq request, int clientId, ServiceLanguage language);
        Task<ReferralCodeDTO> CancelReferralCode(ReferralCodeReq request, int clientId, ServiceLanguage language);
        Task<MembersDetailsResponse> MembersDetails(int clientId, ServiceLanguage language);
        Task<string> GenerateReferralCode(string msisdn, int clientId);
    }

    public interface IReferralCodeTermsService
    {
        Task<ReferralCodeTermsRsp> GetTerms(ServiceLanguage language);
    }

    public interface IClientReferralCodeInfoService
    {
        Task<List<KeyValuePair<string, string>>> Upload(IFormFile file);
    }
}

namespace TorroRex.Services.Exporting.Contracts
{
    public interface IExcelExportService
    {
        byte[] ExportV2<T>(string sheetName, IEnumerable<T> rows);
    }
}
