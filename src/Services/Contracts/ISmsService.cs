using System.Threading.Tasks;
using TorroRex.Entities.API.Models.SmsModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface ISmsService
    {
        /// <summary>Sends an SMS through the SMS centre; returns the message id it gave.</summary>
        Task<string> Send(SendSMSRequestModel request);

        /// <summary>Whether a client has this number.</summary>
        Task<bool> IsPresent(string msisdn);
    }
}
