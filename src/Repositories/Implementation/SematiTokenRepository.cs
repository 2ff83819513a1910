using System;
using System.Threading.Tasks;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Repositories.Repositories.Contracts;

namespace TorroRex.Repositories.Repositories.Implementation
{
    public class SematiTokenRepository : ISematiTokenRepository
    {
        private readonly TorroRexOperationsDB _db;

        public SematiTokenRepository(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task Add(SematiToken token)
        {
            token.AddedDate = DateTime.UtcNow;
            _db.SematiTokens.Add(token);
            await _db.SaveChangesAsync();
        }
    }

    public class BlueIDsTicketsRepository : IBlueIDsTicketsRepository
    {
        private readonly TorroRexOperationsDB _db;

        public BlueIDsTicketsRepository(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task Add(BlueIDsTickets ticket)
        {
            _db.BlueIDsTickets.Add(ticket);
            await _db.SaveChangesAsync();
        }
    }
}
