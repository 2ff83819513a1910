using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.UserModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Repositories.Repositories.Contracts
{
    public interface IUserRepository
    {
        /// <summary>The admin users that match the filters, sorted and paged.</summary>
        Task<IEnumerable<AdministratorGridView>> GetAdministratorGridView(AdministratorParameters parameters);
        Task<AdministratorTotals> GetAdministratorTotals(AdministratorParameters parameters);
        Task<User> Get(int id);
    }
}
