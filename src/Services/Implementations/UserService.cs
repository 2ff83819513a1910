using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Auth;
using TorroRex.Entities.API.Models.UserModels;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class UserService : IUserService
    {
        private readonly TorroRexOperationsDB _db;

        public UserService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<AdministratorDetailView> AddAdministrator(AdministratorDetailView details, int currentUserId)
        {
            if (string.IsNullOrWhiteSpace(details?.Login) || string.IsNullOrEmpty(details.Password))
                throw new KSAException(KSAExceptionCode.General.RequiredField);
            if (await _db.Users.AnyAsync(u => u.Login == details.Login))
                throw new KSAException(KSAExceptionCode.General.LoginAlreadyExists);

            var user = new User
            {
                Login = details.Login,
                PasswordHash = PasswordHelper.Hash(details.Password),
                Type = SessionTokenType.Admin,
                Name = details.Name,
                Email = details.Email,
                Claims = details.Claims ?? new List<AdminClaimType>(),
                CreatedBy = currentUserId,
                CreatedDate = DateTime.UtcNow
            };
            _db.Users.Add(user);
            await _db.SaveChangesAsync();
            return ToDetails(user);
        }

        public async Task<AdministratorDetailView> GetAdministratorDetails(int id)
        {
            return ToDetails(await FindAdministrator(id));
        }

        public async Task<AdministratorDetailView> EditAdministratorDetails(int id, AdministratorDetailView details, int currentUserId)
        {
            var user = await FindAdministrator(id);
            user.Name = details.Name;
            user.Email = details.Email;
            user.Claims = details.Claims ?? new List<AdminClaimType>();
            if (!string.IsNullOrEmpty(details.Password))
                user.PasswordHash = PasswordHelper.Hash(details.Password);
            user.UpdatedBy = currentUserId;
            user.UpdatedDate = DateTime.UtcNow;
            await _db.SaveChangesAsync();
            return ToDetails(user);
        }

        public async Task ChangePassword(ChangePasswordDTO changePassword, int userId)
        {
            var user = await _db.Users.FindAsync(userId) ?? throw new KSAException(KSAExceptionCode.General.UserNotFound);
            if (!PasswordHelper.Verify(user.PasswordHash, changePassword.OldPassword))
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
            user.PasswordHash = PasswordHelper.Hash(changePassword.Password);
            user.UpdatedBy = userId;
            user.UpdatedDate = DateTime.UtcNow;
            await _db.SaveChangesAsync();
        }

        private async Task<User> FindAdministrator(int id) =>
            await _db.Users.FirstOrDefaultAsync(u => u.Id == id && u.Type == SessionTokenType.Admin)
            ?? throw new KSAException(KSAExceptionCode.General.UserNotFound);

        private static AdministratorDetailView ToDetails(User user)
        {
            var details = user.Adapt<AdministratorDetailView>();
            details.Password = null;
            return details;
        }
    }
}
