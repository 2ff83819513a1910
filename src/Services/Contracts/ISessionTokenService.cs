using System.Threading.Tasks;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Services.Services.Contracts
{
    public interface ISessionTokenService
    {
        /// <summary>Stores a new session with a fresh token and expiry; returns the token.</summary>
        Task<string> Create(SessionToken sessionToken);

        /// <summary>The session of a token, or null if there is none or it has expired.</summary>
        Task<SessionToken> GetValid(string token);

        /// <summary>Ends every session of a client.</summary>
        Task LogoutClient(int clientId);
    }
}
