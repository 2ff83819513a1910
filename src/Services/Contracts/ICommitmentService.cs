using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.Commitment.Responses;
using TorroRex.Entities.API.Models.CommitmentModels;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface ICommitmentService
    {
        Task<CommitmentDTO> Create(BaseCommitmentRequest request);
        /// <summary>Commitments from a sheet, one per row, by the request's column names.</summary>
        Task ImportFromExcel(Microsoft.AspNetCore.Http.IFormFile file);
        Task<CommitmentDTO> Update(BaseCommitmentRequest request);
        Task<BaseListResponse<CommitmentGridView>> GetAll(CommitmentParameters parameters);
        Task<TotalsBase> GetCommitmentTotals(CommitmentParameters parameters);
        Task Delete(int id);
        Task<CommitmentGridView> Get(int id);
        /// <summary>The client's commitment on a number as of a date (now when none is given).</summary>
        Task<CommitmentView> GetCommitmentByMsisdnAndClientId(string msisdn, int? clientId, ServiceLanguage language, System.DateTime? asOf);
    }
}
