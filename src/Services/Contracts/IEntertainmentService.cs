using System.Threading.Tasks;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IEntertainmentService
    {
        Task<EntertainmentDTO> Create(EntertainmentRequest request);
        Task<EntertainmentDTO> Update(EntertainmentRequest request);
        Task<BaseListResponse<EntertainmentDTO>> GetAll(EntertainmentParameters parameters);
        Task<TotalsBase> GetTotals(EntertainmentParameters parameters);
        Task Delete(int id);
        Task<EntertainmentDTO> Get(int id);
        /// <summary>The active items, in the client's language.</summary>
        Task<BaseListResponse<EntertainmentData>> GetAll(ServiceLanguage language);
        Task<EntertainmentDetailsDTO> GetEntertainmentDetails(int id, ServiceLanguage language);
        /// <summary>The newest active item of a type.</summary>
        Task<EntertainmentDetailsDTO> GetEntertainmentByType(EntertainmentType type, ServiceLanguage language);
    }
}
