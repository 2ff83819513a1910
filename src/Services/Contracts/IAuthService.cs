using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Auth.Open;

namespace TorroRex.Services.Services.Contracts
{
    public interface IAuthService
    {
        /// <summary>Checks an account's login and password and issues a session token of its kind and claims.</summary>
        Task<string> Login(OpenLoginModel model);
    }
}
