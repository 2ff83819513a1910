using System.Threading.Tasks;
using TorroRex.Entities.API.Models.AccountModels;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IFreeUnitService
    {
        Task<FreeUnitDTO> Create(CreateFreeUnitRequest request);
        Task<FreeUnitDTO> Update(UpdateFreeUnitRequest request);
        Task<FreeUnitDTO> Get(int id);
        Task<BaseListResponse<FreeUnitView>> GetAll(FreeUnitViewParameters parameters);
        Task<TotalsBase> GetTotals(FreeUnitViewParameters parameters);
        Task Delete(int id);
    }
}
