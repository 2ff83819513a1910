using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.FAQTagModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IFAQTagService
    {
        Task<BaseListResponse<FAQTagDTO>> GetAll(FAQTagParameters parameters);
        Task<FAQTagDTO> Get(int id);
        Task<FAQTagDTO> Create(CreateFAQTagRequest request);
        Task Delete(int id);
        Task<FAQTagDTO> Update(UpdateFAQTagRequest request);
        Task<TotalsBase> GetTotals(FAQTagParameters parameters);
    }
}
