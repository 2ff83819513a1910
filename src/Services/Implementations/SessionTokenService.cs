using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Configuration;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class SessionTokenService : ISessionTokenService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly ConfigurationSettings _config;

        public SessionTokenService(TorroRexOperationsDB db, ConfigurationSettings config)
        {
            _db = db;
            _config = config;
        }

        public async Task<string> Create(SessionToken sessionToken)
        {
            sessionToken.Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            sessionToken.ExpiresAt = DateTime.UtcNow.AddHours(_config.General.SessionTokenLifetimeHours);
            _db.SessionTokens.Add(sessionToken);
            await _db.SaveChangesAsync();
            return sessionToken.Token;
        }

        public async Task LogoutClient(int clientId)
        {
            await _db.SessionTokens.Where(t => t.ClientId == clientId).ExecuteDeleteAsync();
        }

        public async Task<SessionToken> GetValid(string token)
        {
            return await _db.SessionTokens.AsNoTracking()
                .FirstOrDefaultAsync(t => t.Token == token && t.ExpiresAt > DateTime.UtcNow);
        }
    }
}
