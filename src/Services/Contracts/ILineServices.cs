using System.Collections.Generic;
using System.Threading.Tasks;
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
}
