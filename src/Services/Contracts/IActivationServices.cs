using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Absher;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.Models.SematiModels;
using TorroRex.Entities.API.Models.SematiModels.CheckEligibilityService;
using TorroRex.Entities.API.Models.SematiModels.IndividualService;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models.Semati.ActivationStatus;
using TorroRex.Entities.Database.Models.Semati.CheckEligibilityService;
using TorroRex.Entities.Database.Models.Semati.MobileVerification;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts.Semati
{
    public interface IEligibilityService
    {
        Task<PersonEligibilityResponseDTO> CheckEligibility(CheckEligibilityServiceRequestModel request, int? clientId);
    }

    public interface IMobileVerificationService
    {
        Task<MobileVerificationDTO> MobileValidity(int? clientId);
    }

    public interface IIndividualService
    {
        Task<PersonInfoDTO> QueryNewMobileNumber(QueryNewMobileNumberModel request, int? clientId, ServiceLanguage language);
        Task<PersonInfoDTO> RequestNewSIM(QueryNewSimModel request, int? clientId, ServiceLanguage language);
    }

    public interface IClientActivationService
    {
        Task<TotalsBase> GetTotals(ClientActivationParameters parameters);
        Task ChangeNationalityOrNationalId(ChangeSematiNationalityRequest request, int clientId);
        Task HandleIamToken(CallbackRespose response);
        Task<InitiateActivationResponse> InitiateActivationProcess(InitiateActivationRequestModel request, int? clientId, string ip);
        Task<ActivationStatusResponse> CheckActivationStatus(ActivationStatusRequest request, string ip);
    }
}

namespace TorroRex.Services.Services.Contracts
{
    public interface IAbsherService
    {
        Task<CreateAbsherTokenResponse> GenerateAccessToken(CreateAbsherTokenRequest request);
        Task<CreateAbsherVerificationResponse> CreateVerficationRequest(CreateAbsherVerificationRequest request, int clientId);
        Task<CreateAbsherVerificationResponse> InitiateActivationRequest(InitiateAbsherVerificationRequest request, int clientId);
        Task<CreateAbshserInfoResponse> CheckActivationStatus(CreateAbshserInfoRequest request, ServiceLanguage language);
    }

}

namespace TorroRex.Services.Strategies.Email
{
    /// <summary>Mails a kind of data in its own way.</summary>
    public interface IEmailSendingStrategy<TData>
    {
        Task SendAsync(TData data);
    }
}
