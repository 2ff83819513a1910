using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.GlobalSettingsModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IGlobalSettingsService
    {
        Task<GlobalSettingsDTO> Create(CreateGlobalSettingsRequest request);
        Task<GlobalSettingsDTO> Update(UpdateGlobalSettingsRequest request);
        /// <summary>A setting, read through the cache under its key.</summary>
        Task<GlobalSettingsDTO> Get(int id);
        Task<BaseListResponse<GlobalSettingsDTO>> GetAll(GlobalSettingsParameters parameters);
        Task<TotalsBase> GetTotals(GlobalSettingsParameters parameters);
        Task Delete(int id);
        /// <summary>Drops every cached setting, so the next reads come from the database.</summary>
        void ClearCache();
        /// <summary>Drops the cached settings of these keys.</summary>
        void ClearSelectedKeys(List<string> keys);
    }
}
