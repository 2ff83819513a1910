using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.TransferDenominationModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface ITransferDenominationService
    {
        /// <summary>The amounts a client may transfer, smallest first.</summary>
        Task<BaseListResponse<TransferDenominationDTO>> GetAll();
    }
}
