using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.FAQModels;
using TorroRex.Entities.API.Models.FAQModels.Mobile;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IFAQService
    {
        Task<FAQDTO> Create(CreateFAQRequest request);
        Task<FAQDTO> Update(UpdateFAQRequest request);
        Task<BaseListResponse<FAQView>> GetAll(FAQViewParameters parameters);
        Task<TotalsBase> GetTotals(FAQViewParameters parameters);
        Task<FAQDTO> Get(int id);
        Task Delete(int id);
        /// <summary>Every question, in order, in the client's language.</summary>
        Task<BaseListResponse<FAQMobile>> GetAll(ServiceLanguage language);
    }
}
