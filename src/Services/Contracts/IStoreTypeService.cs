using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.StoreTypeModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IStoreTypeService
    {
        Task<BaseListResponse<StoreTypeDTO>> GetAll(StoreTypeParameters parameters);
        Task<TotalsBase> GetTotals(StoreTypeParameters parameters);
        Task<StoreTypeDTO> Get(int id);
        Task<StoreTypeDTO> Update(UpdateStoreTypeRequest request, int? userId);
        Task<StoreTypeDTO> Create(CreateStoreTypeRequest request, int? userId);
        Task Delete(int id);
    }
}
