using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Auth.Open;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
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
            if (user == null || !PasswordHelper.Verify(user.PasswordHash, model.Password))
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);

            return await _sessionTokenService.Create(new SessionToken { Type = user.Type, UserId = user.Id, Claims = user.Claims });
        }
    }
}
