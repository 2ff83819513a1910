using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CommitmentModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface ICommitmentService
    {
        Task<CommitmentDTO> Create(BaseCommitmentRequest request);
        Task<CommitmentDTO> Update(BaseCommitmentRequest request);
        Task<BaseListResponse<CommitmentGridView>> GetAll(CommitmentParameters parameters);
        Task<TotalsBase> GetCommitmentTotals(CommitmentParameters parameters);
        Task Delete(int id);
        Task<CommitmentGridView> Get(int id);
    }
}
