using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ClientModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IClientService
    {
        Task<TotalsWithData<ClientGridView>> GetTotalsWithData(ClientParameters parameters);
    }
}
