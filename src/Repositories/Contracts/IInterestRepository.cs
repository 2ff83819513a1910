using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.InterestModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Repositories.Repositories.Contracts
{
    public interface IInterestRepository
    {
        /// <summary>The interests that match the filters, with how many clients chose each, paged.</summary>
        Task<IEnumerable<InterestGridView>> GetGridView(InterestParameters parameters);
        /// <summary>An interest with the clients who chose it.</summary>
        Task<Interest> Get(int id);
        Task<InterestTotals> GetInterestTotals(InterestParameters parameters);
        /// <summary>The clients who chose an interest.</summary>
        Task<IEnumerable<Client>> GetInterestClients(int id);
        /// <summary>A page of the interests, by name.</summary>
        Task<IEnumerable<Interest>> Get(WebParameters parameters);
        Task<IEnumerable<ClientInterest>> GetClientInterests(int clientId);
    }
}
