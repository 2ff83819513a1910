using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ValueAddedInfo;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IValueAddedService
    {
        /// <summary>Adds the service of a type; a type that has one already is refused.</summary>
        Task<ValueAddedResponse> Create(CreateValueAdded request, int? userId);
        Task<ValueAddedResponse> Update(UpdateValueAddedRequest request, int? userId);
        Task<BaseListResponse<ValueAddedResponse>> GetAll(ValueAddedParameters parameters);
        /// <summary>The service of a type.</summary>
        Task<ValueAddedResponse> GetValueAdded(ValueAddedType type);
        ValueAddedType[] GetTypes();
        Task Delete(int id);
        Task<TotalsBase> GetValueAddedTotals(ValueAddedParameters parameters);
    }
}
