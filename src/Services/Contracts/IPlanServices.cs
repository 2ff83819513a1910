using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using TorroRex.Entities.API.Models.AlhilalJunior;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.PlanModels;
using TorroRex.Entities.API.Models.PlanModels.Base;
using TorroRex.Entities.API.Models.PlanModels.Categories;
using TorroRex.Entities.API.Models.PlanModels.Mobile;
using TorroRex.Entities.API.Models.PlanModels.PrimaryPlans;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Entities.Enums.Plan;

namespace TorroRex.Services.Services.Contracts
{
    public interface IPrimaryPlanService
    {
        Task RefreshPrimaryPlans();
        Task<PrimaryPlanGridView> Create(CreatePrimaryPlanRequest request);
        Task Update(UpdatePrimaryPlanRequest request);
        Task<BaseListResponse<PrimaryPlanGridView>> GetAll(PrimaryPlanParameters parameters);
        Task<TotalsBase> GetPlanTotals(PrimaryPlanParameters parameters);
        Task<PrimaryPlanGridView> GetPlanDetails(int id);
        Task<PrimaryPlanGridView> GetPlanDetails(int id, ServiceLanguage language);
        Task Delete(int id);
        Task<BaseListResponse<OfferingDTO>> GetAllPrimaryOfferings();
        Task<PrimaryPlansResponse> GetAvailablePrimaryPlans(string msisdn, ServiceLanguage language, bool isBlue = false);
        Task<PrimaryPlansResponse> GetOppositePaymentTypePrimaryPlans(string msisdn, ServiceLanguage language);
        Task<PrimaryPlansResponse> GetOnboardingPrimaryPlans(OnBoardingPrimaryPlanRequest request, ServiceLanguage language);
        Task<PrimaryPlanDetailsDto> GetPrimaryPlanDetails(int planId, int? clientId, ServiceLanguage language, string promoCode);
        Task<PrimaryPlanSubscribtionDetail> GetPrimaryPlanClientSubscribtion(string msisdn, ServiceLanguage language);
        Task<ClientBalanceDetail> GetClientBalanceDetail(string msisdn, string offeringId, int? clientId, ServiceLanguage language);
        Task<ChangePaymentTypeBalanceDetail> GetChangePaymentTypeOrderDetails(string msisdn, string offeringId, ServiceLanguage language);
        Task<JuniorPopupRspDto> Popup(ServiceLanguage language);
    }

    public interface ISecondaryPlanService
    {
        Task RefreshSecondaryPlans();
        Task<SecondaryPlanDTO> Create(CreateSecondaryPlanRequest request);
        Task Update(UpdateSecondaryPlanRequest request);
        Task<BaseListResponse<SecondaryPlanGridView>> GetAllPlans(SecondaryPlanParameters parameters, bool includeInactive, PlanType planType);
        Task<TotalsBase> GetPlanTotals(SecondaryPlanParameters parameters, bool includeInactive, PlanType planType);
        Task<SecondaryPlanDTO> GetPlanDetails(int id);
        Task<SecondaryPlanDTO> GetPlanDetails(int id, ServiceLanguage language);
        Task Delete(int id);
        Task<BaseListResponse<OfferingDTO>> GetAllSecondaryOfferings();
        Task ImportBTLOffersXLS(IFormFile file);
        Task<BaseListResponse<AddonsMobile>> GetAvailableSecondaryPlans(string msisdn, ServiceLanguage language, bool isDataPlan);
        Task<SecondaryPlansResponse> GetOnBoardingSecondaryPlan(PaymentType paymentType, ServiceLanguage language, int? clientId);
        Task<SecondaryPlanDetailsDto> GetSecondaryPlanDetails(int planId, int? clientId, ServiceLanguage language, string promoCode, decimal? discountOfferPrice);
        Task<BaseListResponse<RoamingPlansMobile>> GetAvailableRoamingPlans(string msisdn, int? clientId, ServiceLanguage language);
        Task<BaseListResponse<CategoryDTO>> GetCategoriesForSecondaryPlans(string msisdn, ServiceLanguage language);
        Task<ClientBalanceDetail> GetClientBalanceDetail(string msisdn, string offeringId, int? clientId, ServiceLanguage language, decimal? discountedPrice);
        Task<List<RetentionOfferDTO>> GetRetentionOffersAsync(string msisdn, int? clientId, ServiceLanguage language);
        Task<ClientBalanceDetail> GetRetentionOfferBalanceDetail(string msisdn, int? clientId, string retentionOfferId, ServiceLanguage language);
    }
}
