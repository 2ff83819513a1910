using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.PlanModels.Tags;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IPlanTagService
    {
        Task<PlanTagDTO> Create(CreatePlanTagRequest request);
        Task<PlanTagDTO> Update(UpdatePlanTagRequest request);
        Task<PlanTagDTO> Get(int id);
        Task<BaseListResponse<PlanTagDTO>> GetAll(PlanTagParameters parameters);
        Task<TotalsBase> GetTotals(PlanTagParameters parameters);
        Task Delete(int id);
    }
}
