using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.InterestModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Repositories.Repositories.Contracts;

namespace TorroRex.Repositories.Repositories.Implementation
{
    public class InterestRepository : IInterestRepository
    {
        private readonly TorroRexOperationsDB _db;

        public InterestRepository(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<IEnumerable<InterestGridView>> GetGridView(InterestParameters parameters) =>
            await _db.Interests.AsNoTracking().FilterBy(parameters).SortBy(parameters).Page(parameters)
                .Select(i => new InterestGridView { Id = i.Id, NameEn = i.NameEn, NameAr = i.NameAr, IconUrl = i.IconUrl, ClientsCount = i.Clients.Count })
                .ToListAsync();

        public async Task<Interest> Get(int id) =>
            await _db.Interests.AsNoTracking().Include(i => i.Clients).FirstOrDefaultAsync(i => i.Id == id)
            ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<InterestTotals> GetInterestTotals(InterestParameters parameters) =>
            new InterestTotals { Count = await _db.Interests.FilterBy(parameters).CountAsync() };

        public async Task<IEnumerable<Client>> GetInterestClients(int id) =>
            await _db.ClientInterests.AsNoTracking().Where(c => c.InterestId == id).Select(c => c.Client).OrderBy(c => c.Id).ToListAsync();

        public async Task<IEnumerable<Interest>> Get(WebParameters parameters) =>
            await _db.Interests.AsNoTracking().OrderBy(i => i.NameEn).Page(parameters).ToListAsync();

        public async Task<IEnumerable<ClientInterest>> GetClientInterests(int clientId) =>
            await _db.ClientInterests.AsNoTracking().Where(c => c.ClientId == clientId).ToListAsync();
    }
}
