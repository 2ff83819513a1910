using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OperatorModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOperatorService
    {
        /// <summary>Every operator in the client's language.</summary>
        Task<BaseListResponse<OperatorDTO>> GetAll(ServiceLanguage language);
        Task<OperatorData> Create(OperatorRequest request);
        Task<OperatorData> Update(OperatorRequest request);
        Task<BaseListResponse<OperatorData>> GetAll(OperatorParameters parameters);
        Task<TotalsBase> GetOperatorTotals(OperatorParameters parameters);
        /// <summary>Deletes an operator; true once it is gone.</summary>
        Task<bool> Delete(int id);
        Task<Operator> GetById(int id);
    }
}
