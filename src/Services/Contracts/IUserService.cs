using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Auth;
using TorroRex.Entities.API.Models.UserModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface IUserService
    {
        /// <summary>Adds an admin user with its claims, recording who added it.</summary>
        Task<AdministratorDetailView> AddAdministrator(AdministratorDetailView details, int currentUserId);
        Task<AdministratorDetailView> GetAdministratorDetails(int id);
        /// <summary>Changes an admin user's name, e-mail, claims and, when one is given, password.</summary>
        Task<AdministratorDetailView> EditAdministratorDetails(int id, AdministratorDetailView details, int currentUserId);
        /// <summary>Changes a user's own password once the old one is confirmed.</summary>
        Task ChangePassword(ChangePasswordDTO changePassword, int userId);
    }
}
