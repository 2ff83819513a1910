using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Auth.Open;

namespace TorroRex.Services.Services.Contracts
{
    public interface IAuthService
    {
        /// <summary>
        /// Checks the login (an account's login, or a client's e-mail or phone number) and password,
        /// and issues a session of the account's kind and claims, or a client's app session.
        /// </summary>
        Task<string> Login(OpenLoginModel model);
        Task<string> GenerateGameSessionToken(Entities.API.Models.GamingModels.GenerateGameSessionTokenRequest request, int clientId);
        Task DeleteGameToken(int clientId, int gameId);
    }
}
