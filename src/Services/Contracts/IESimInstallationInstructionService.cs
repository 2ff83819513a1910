using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ESimInstallationInstructionModels;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IESimInstallationInstructionService
    {
        Task<ESimInstallationInstructionResponse> Create(CreateESimInstallationInstructionRequestDTO request, int? userId);
        Task<ESimInstallationInstructionResponse> Update(UpdateESimInstallationInstructionRequestDTO request, int? userId);
        Task<BaseListResponse<ESimInstallationInstructionResponse>> GetAll();
        Task<ESimInstallationInstructionResponse> GetById(int id);
        Task Delete(int id);
        /// <summary>The newest instructions for a device, in the client's language.</summary>
        Task<ESimInstallationInstructionPageResponse> GetByDeviceType(DeviceType deviceType, ServiceLanguage language);
    }
}
