using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.BlacklistedNationalIDModels;
using TorroRex.Entities.API.WebParams.Base;

namespace TorroRex.Services.Services.Contracts
{
    public interface IBlacklistedNationalIDService
    {
        Task<BlacklistedNationalIDDTO> Get(int id);
        Task<BlacklistedNationalIDDTO> GetByNationalID(string nationalId);
        /// <summary>Whether this national ID is on the blacklist.</summary>
        Task<bool> IsBlackListed(string nationalId);
        /// <summary>Blacklists a national ID; one already listed is refused.</summary>
        Task<BlacklistedNationalIDDTO> Create(CreateBlacklistedNationalIDRequest request, int? userId);
        Task Delete(int id);
        Task<BlacklistedNationalIDDTO> Update(UpdateBlacklistedNationalIDRequest request, int? userId);
        Task<BaseListResponse<BlacklistedNationalIDDTO>> GetAll();
        Task<TotalsBase> GetBlackListedNationalIDTotals(WebParameters parameters);
    }
}
