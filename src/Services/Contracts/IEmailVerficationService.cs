using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Auth.Mobile;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IEmailVerficationService
    {
        /// <summary>Mails a confirmation code to the address.</summary>
        Task SendConfirmationOTP(EmailVerify emailVerify, ServiceLanguage language);
    }
}
