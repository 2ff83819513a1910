using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Auth.Open;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class AuthService : IAuthService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly ISessionTokenService _sessionTokenService;

        public AuthService(TorroRexOperationsDB db, ISessionTokenService sessionTokenService)
        {
            _db = db;
            _sessionTokenService = sessionTokenService;
        }

        public async Task<string> Login(OpenLoginModel model)
        {
            if (string.IsNullOrWhiteSpace(model?.Login) || string.IsNullOrEmpty(model.Password))
                throw new KSAException(KSAExceptionCode.General.RequiredField);

            var user = await _db.Users.AsNoTracking().FirstOrDefaultAsync(u => u.Login == model.Login);
            if (user != null && PasswordHelper.Verify(user.PasswordHash, model.Password))
                return await _sessionTokenService.Create(new SessionToken { Type = user.Type, UserId = user.Id, Claims = user.Claims });

            var client = await _db.Clients.AsNoTracking().FirstOrDefaultAsync(c => c.Email == model.Login || c.PhoneNumber == model.Login);
            if (client != null && PasswordHelper.Verify(client.PasswordHash, model.Password))
                return await _sessionTokenService.Create(new SessionToken { Type = SessionTokenType.MobileApp, ClientId = client.Id, PhoneNumber = client.PhoneNumber });

            throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
        }

        /// <summary>A session of the game app for one active game (General.NotFound otherwise) and the client.</summary>
        public async Task<string> GenerateGameSessionToken(Entities.API.Models.GamingModels.GenerateGameSessionTokenRequest request, int clientId)
        {
            if (!await _db.GameConfigurations.AnyAsync(g => g.Id == request.GameId && g.IsActive))
                throw new KSAException(KSAExceptionCode.General.NotFound);
            var client = await _db.Clients.FindAsync(clientId) ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            return await _sessionTokenService.Create(new SessionToken { Type = SessionTokenType.Game, ClientId = clientId, GameConfigurationId = request.GameId, PhoneNumber = client.PhoneNumber });
        }

        public Task DeleteGameToken(int clientId, int gameId) =>
            _db.SessionTokens.Where(t => t.Type == SessionTokenType.Game && t.ClientId == clientId && t.GameConfigurationId == gameId).ExecuteDeleteAsync();
    }
}
