using System.Threading.Tasks;
using TorroRex.Entities.API.Models.OTOModels.DTO;

namespace TorroRex.Services.Services.Contracts
{
    public interface IDeliveryOTOService
    {
        Task<OtoHealthCheckDTO> HealthCheck();
    }
}
