using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.RechargeDenominationModels;
using TorroRex.Entities.API.Models.RechargeDenominationModels.DTO;
using TorroRex.Entities.API.Models.RechargeDenominationModels.Requests;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IRechargeDenominationService
    {
        Task<RechargeDenominationDTO> Get(int id);
        Task<BaseListResponse<RechargeDenominationDTO>> GetAll(RechargeDenominationParameters parameters);
        Task<RechargeDenominationDTO> Create(CreateRechargeDenominationRequest request);
        Task<RechargeDenominationDTO> Update(UpdateRechargeDenominationRequest request);
        Task Delete(int id);
        Task<RechargeDenominationTotals> GetRechargeDenominationTotals(RechargeDenominationParameters parameters);
        /// <summary>The active amounts, smallest first, labelled in the client's language.</summary>
        Task<BaseListResponse<RechargeDenominationMobileDTO>> GetAll(ServiceLanguage language);
    }
}
