using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.SocialMediaDto;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface ISocialMediaLookupService
    {
        /// <summary>The operator's social media accounts, in order, named in the client's language.</summary>
        Task<BaseListResponse<SocialMediaLookupDto>> GetAllSocialMediaLookup(ServiceLanguage language);
    }
}
