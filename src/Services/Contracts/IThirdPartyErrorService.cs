using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ThirdPartyErrorModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IThirdPartyErrorService
    {
        Task<ThirdPartyErrorDTO> Get(int id);
        Task<ThirdPartyErrorDTO> Create(CreateThirdPartyErrorRequest request, int? userId);
        Task Delete(int id);
        Task<ThirdPartyErrorDTO> Update(UpdateThirdPartyErrorRequest request, int? userId);
        Task<BaseListResponse<ThirdPartyErrorDTO>> GetAll(ThirdPartyErrorParameters parameters);
        Task<TotalsBase> GetTotals(ThirdPartyErrorParameters parameters);
    }
}
