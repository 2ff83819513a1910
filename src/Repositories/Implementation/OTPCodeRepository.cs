using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Repositories.Repositories.Contracts;

namespace TorroRex.Repositories.Repositories.Implementation
{
    public class OTPCodeRepository : IOTPCodeRepository
    {
        private readonly TorroRexOperationsDB _db;

        public OTPCodeRepository(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<IEnumerable<OTPCode>> GetLatestTenCodes() =>
            await _db.OTPCodes.AsNoTracking().OrderByDescending(c => c.Id).Take(10).ToListAsync();
    }
}
