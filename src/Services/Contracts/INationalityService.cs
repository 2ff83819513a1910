using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.NationalityModels;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface INationalityService
    {
        /// <summary>The nationalities whose name holds the search text, by name, in the client's language.</summary>
        Task<BaseListResponse<NationalityDTO>> GetAll(MobileNationalityParameters parameters, ServiceLanguage language);
    }
}
