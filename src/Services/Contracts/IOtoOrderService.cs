using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOtoOrderService
    {
        Task<TotalsWithData<OtoOrderDTO>> GetTotalsWithData(OtoOrderParameters parameters);
    }
}
