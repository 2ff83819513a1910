using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.WebsiteMetadataModels;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IWebsiteMetadataService
    {
        Task<BaseListResponse<WebsiteMetadataDTO>> GetAll(WebParameters parameters);
        Task<WebsiteMetadataDTO> Get(int id);
        Task<WebsiteMetadataDTO> Create(CreateWebsiteMetadataRequest request);
        Task Delete(int id);
        Task<WebsiteMetadataDTO> Update(UpdateWebsiteMetadataRequest request);
        Task<TotalsBase> GetTotals(WebParameters parameters);
        /// <summary>Every page's metadata in the client's language.</summary>
        Task<BaseListResponse<WebsiteMetadataView>> GetMetadataList(ServiceLanguage language);
    }
}
