using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.BenefitsSharing;
using TorroRex.Entities.API.Models.CallScreen;
using TorroRex.Entities.API.Models.CallScreenOptionDto;
using TorroRex.Entities.API.Models.CountryModels;
using TorroRex.Entities.API.Models.EsimInformation;
using TorroRex.Entities.API.Models.EtisalModels;
using TorroRex.Entities.API.Models.EtisalModels.CreateTT;
using TorroRex.Entities.API.Models.EtisalModels.GetAllTTByNumber;
using TorroRex.Entities.API.Models.EtisalModels.GetAllTTPaths;
using TorroRex.Entities.API.Models.EtisalModels.GetTTByID;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.Models.T2Models;
using TorroRex.Entities.API.Models.TCC;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Database.Models.CallScreenServices;
using TorroRex.Entities.API.Models.LineTempSuspension;
using TorroRex.Entities.API.Models.LineTermination;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.Database.Models.XMLResponses.CustomerServices;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOnboardingService
    {
        Task RetryExtraSimActivation();
        Task<SimActivationResponseDTO> ActivateSim(SimActivationRequest request, int clientId, IndividualServiceExceptionFlag flag, OrderType serviceType, ServiceLanguage language);
        Task<ExtraSimActivationResponseDTO> ActivateExtraSim(SimActivationRequest request, int clientId, IndividualServiceExceptionFlag flag, ServiceLanguage language);
        Task<SimActivationResponseDTO> ActivateBlueJuniorSim(SimBlueJuniorActivationRequest request, int clientId, IndividualServiceExceptionFlag flag, ServiceLanguage language);
        Task<SimActivationResponseDTO> ActivateSimReplacement(SimReplacementActivationRequest request, int? clientId, SessionTokenType deviceType, IndividualServiceExceptionFlag flag, ServiceLanguage language);
    }

    public interface IChangeCustomerProfileService
    {
        Task<ChangeCustProfileRspMsg> ChangeCustomerInfo(CustomerInfo customerInfo);
    }

    public interface ILineTempSuspensionService
    {
        Task TempSuspenAndResumeLine(int clientId, LineTempSuspensionRequest request);
        Task<LineSuspensionStatusDto> GetStatus(string msisdn);
    }

    public interface ILineTerminationService
    {
        Task CancelNumber(int clientId, LineTerminationRequest request, ServiceLanguage language);
    }

    public interface ILineTerminationReasonService
    {
        Task<List<LineTerminationReasonDTO>> GetReasons(ServiceLanguage language);
    }

    public interface ITroubleTicketsHuaweiService
    {
        Task<TroubleTicketDetailsDTO> CreateTroubleTicket(CreateTroubleTicketRequest request, ServiceLanguage language, int? clientId);
        Task<QueryTroubleTicketListDTO> QueryTroubleTicketList(QueryTroubleTicketListRequest request, ServiceLanguage language, int? clientId);
        Task<TroubleTicketDetailsDTO> QueryTroubleTicketDetails(string serialNumber, ServiceLanguage language);
    }

    public interface IEtisalTroubleTicketsHuaweiService
    {
        Task<MobileCreateTTDTO> CreateTroubleTicket(CreateEtisalTroubleTicketRequest request, ServiceLanguage language, int? clientId, SessionTokenType deviceType);
        Task<BaseListResponse<MobileGetAllTTByNumberDTO>> QueryTroubleTicketList(MobileTroubleTicketsParameters parameters, ServiceLanguage language, int? clientId);
        Task<MobileGetTTByIDDTO> QueryTroubleTicketDetails(long id, ServiceLanguage language, int? clientId);
        Task<MobileCreateTTDTO> CreateDeleteMyLineTroubleTicket(ServiceLanguage language, int? clientId, SessionTokenType deviceType);
        Task<MobileCreateTTDTO> CreateRefundTroubleTicket(CreateRefundTroubleTicket request, ServiceLanguage language, int? clientId, SessionTokenType deviceType);
        Task<MobileCreateTTDTO> Create330330ReportsTicket(CreateTroubleTicketRequest request, ServiceLanguage language, int? clientId, SessionTokenType deviceType);
        Task<BaseListResponse<string>> GetRequestTypes(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language);
        Task<BaseListResponse<LineTypeDTO>> GetLineTypes(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language);
        Task<BaseListResponse<MainRequestDTO>> GetMainRequests(string requestType, MobileTroubleTicketPathsParameters parameters, ServiceLanguage language);
        Task<BaseListResponse<SubRequest1DTO>> GetSubRequest1List(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language, int? clientId);
        Task<BaseListResponse<SubRequest2DTO>> GetSubRequest2List(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language, int? clientId);
        Task<List<AllReports>> Get330330ReportRequests(string key, ServiceLanguage language);
        List<ReportTypes> Get330330ReportTypes(ServiceLanguage language);
    }

    public interface ICallScreenService
    {
        Task<BaseListResponse<CallScreenOptionDto>> GetBlockingStatus(int? clientId, ServiceLanguage language, string msisdn);
        Task<BaseListResponse<BlackListDto>> GetAllBlacklist(int? clientId, string msisdn);
        Task<BaseListResponse<ScreeningCountryDTO>> GetBlockedCountries(int? clientId, string msisdn, ServiceLanguage language);
        Task<BaseListResponse<ScreeningCountryDTO>> GetCountries(ServiceLanguage language);
        Task<ChangeSupplementaryOfferingResponseDTO> SubscribeScreening(int? clientId, string screeningType, string msisdn);
        Task<ChangeSupplementaryOfferingResponseDTO> UnSubscribeScreening(int? clientId, string screeningType, string msisdn);
        Task<ChangeSupplementaryOfferingResponseDTO> BlockCountry(int? clientId, string countryOfferId, string msisdn);
        Task<ChangeSupplementaryOfferingResponseDTO> UnBlockCountry(int? clientId, string countryOfferId, string msisdn);
        Task<bool> BlockNumber(CallScreenDetailsDto request);
        Task<bool> UnBlockNumber(string blockedNumber, string msisdn, int clientId);
        Task<bool> ManageBlockedNumber(CallScreenDetailsDto request);
    }

    public interface ISharedBenefitsService
    {
        Task<SharedBenefitResponse> Create(SharedBenefitRequest request, int userId);
        Task Update(UpdateSharedBenefitRequest request, int userId);
        Task<BaseListResponse<SharedBenefitResponse>> GetAll(SharedBenefitsParameters parameters);
        Task<SharedBenefitResponse> GetById(int id);
        Task Delete(int id);
        Task<TotalsBase> GetSharedBenefitsTotals(SharedBenefitsParameters parameters);
        Task<SharedBenefitValidationDTO> ValidateSharing(string transfereeMsisdn, int clientId);
        Task<List<CurrentShareDTO>> GetCurrentShare(int clientId);
        Task<ShareBenefitsHistoryDTO> GetSharedBenefitsHistory(SharedBenefitsHistoryParameters parameters, int clientId, ServiceLanguage language);
        Task<List<BenefitDetails>> GetBenefitHistoryDetails(BenefitsHistoryRequest request, int clientId, ServiceLanguage language);
        Task<BenefitDetailsResponse> GetDetails(ActionStatus action, string phoneNumber, int clientId, ServiceLanguage language);
        Task ShareBenefits(ShareRequest request, int clientId, ServiceLanguage language);
    }

    public interface IEsimInformationService
    {
        Task<EsimInformationResponse> GetEsimInformation(string msisdn, int clientId);
        Task<List<SimDTO>> GetAllEsimNumbers(string msisdn, int? clientId);
    }

    public interface IT2Service
    {
        Task<EnableAdsResponse> EnableAds(EnableAdsRequest request, int clientId);
    }
}
