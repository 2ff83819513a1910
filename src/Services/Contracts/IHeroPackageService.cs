using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IHeroPackageService
    {
        Task<HeroPackageDTO> Create(CreateHeroPackageRequest request);
        Task<HeroPackageDTO> Update(UpdateHeroPackageRequest request);
        Task<BaseListResponse<HeroPackageDTO>> GetAll(HeroPackageViewParameters parameters);
        Task<TotalsBase> GetTotals(HeroPackageViewParameters parameters);
        Task<HeroPackageDTO> Get(int id);
        Task Delete(int id);
        /// <summary>The active packages, in order, with their title and description in the client's language.</summary>
        Task<BaseListResponse<HeroPackageDTO>> GetActive(ServiceLanguage language);
    }
}
