using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Repositories.Repositories.Contracts
{
    public interface IOTPCodeRepository
    {
        /// <summary>The ten codes made last, newest first.</summary>
        Task<IEnumerable<OTPCode>> GetLatestTenCodes();
    }
}
