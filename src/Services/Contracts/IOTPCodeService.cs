using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOTPCodeService
    {
        Task<TotalsBase> GetTotals(OtpCodeParameters parameters);
    }
}
