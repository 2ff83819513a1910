using System.Threading.Tasks;
using TorroRex.Entities.API.Models.DeepLinking;

namespace TorroRex.Services.Services.Contracts
{
    public interface IDeepLinkingService
    {
        /// <summary>The web view URL of a page of the app; a page that is not given or not known is refused.</summary>
        Task<DeepLinkDTO> GetUrl(string page);
        /// <summary>Records that a client opened a deep link.</summary>
        Task DeepLinkingLog(DeepLinkingLogRequest request, int clientId);
    }
}
