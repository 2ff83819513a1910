using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOTPCodeService
    {
        /// <summary>The number of codes made since the parameters' AddedDate.</summary>
        Task<TotalsBase> GetTotals(OtpCodeParameters parameters);

        /// <summary>
        /// Makes a new code for a phone number (sent by SMS) or an e-mail address (mailed), in the
        /// client's language; it replaces any earlier code of that target and type.
        /// </summary>
        Task Send(string target, OTPType type, ServiceLanguage language);

        /// <summary>
        /// Accepts the latest code sent to the target for this purpose, once, before it expires;
        /// anything else is refused with Otp.InvalidCode.
        /// </summary>
        Task ValidateConfirmationCode(string target, string code, OTPType type);

        /// <summary>Sends the auto-payment confirmation SMS with the code, and gives its text.</summary>
        Task<string> GetAutoPaymentSMS(Entities.API.Models.Auth.Mobile.PhoneNumberMobile phoneNumber, ServiceLanguage language, string code);
    }
}
