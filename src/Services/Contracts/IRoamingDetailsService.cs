using System.Threading.Tasks;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    /// <summary>The one roaming page: the portal reads and rewrites it, the app reads it.</summary>
    public interface IRoamingDetailsService
    {
        Task Update(UpdateRoamingDetailsRequest request);
        Task<RoamingDetailsDTO> Get();
        Task<RoamingDetailsResponse> GetDetails(ServiceLanguage language);
    }
}
