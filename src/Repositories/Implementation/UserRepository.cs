using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.UserModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;

namespace TorroRex.Repositories.Repositories.Implementation
{
    public class UserRepository : IUserRepository
    {
        private readonly TorroRexOperationsDB _db;

        public UserRepository(TorroRexOperationsDB db)
        {
            _db = db;
        }

        private IQueryable<User> Administrators(AdministratorParameters parameters) =>
            _db.Users.AsNoTracking().Where(u => u.Type == SessionTokenType.Admin).FilterBy(parameters);

        public async Task<IEnumerable<AdministratorGridView>> GetAdministratorGridView(AdministratorParameters parameters)
        {
            var users = await Administrators(parameters).SortBy(parameters).Page(parameters).ToListAsync();
            return users.Adapt<List<AdministratorGridView>>();
        }

        public async Task<AdministratorTotals> GetAdministratorTotals(AdministratorParameters parameters)
        {
            return new AdministratorTotals { Count = await Administrators(parameters).CountAsync() };
        }

        public async Task<User> Get(int id)
        {
            return await _db.Users.AsNoTracking().FirstOrDefaultAsync(u => u.Id == id)
                ?? throw new KSAException(KSAExceptionCode.General.UserNotFound);
        }
    }
}
