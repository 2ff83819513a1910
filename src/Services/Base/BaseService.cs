using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;

namespace TorroRex.Services.Base
{
    /// <summary>
    /// The list, totals, get, create, update and delete that the portal's catalogs share, over one
    /// table; entities, requests and DTOs map by property name. A service overrides what differs.
    /// </summary>
    public abstract class BaseService<TEntity, TDto, TCreate, TUpdate, TParameters>
        where TEntity : class, IEntity
        where TUpdate : IEntity
        where TParameters : WebParameters
    {
        protected readonly TorroRexOperationsDB _db;

        protected BaseService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        /// <summary>The rows a list request sees: the table with the request's filters.</summary>
        protected virtual IQueryable<TEntity> Query(TParameters parameters) => _db.Set<TEntity>().AsNoTracking().FilterBy(parameters);

        protected async Task<TEntity> Find(int id) =>
            await _db.Set<TEntity>().FindAsync(id) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public virtual async Task<TDto> Get(int id) => (await Find(id)).Adapt<TDto>();

        public virtual async Task<BaseListResponse<TDto>> GetAll(TParameters parameters)
        {
            var query = Query(parameters);
            var rows = await query.SortBy(parameters).Page(parameters).ToListAsync();
            return new BaseListResponse<TDto> { Count = await query.CountAsync(), Data = rows.Adapt<List<TDto>>() };
        }

        public virtual async Task<TotalsBase> GetTotals(TParameters parameters) => new TotalsBase { Count = await Query(parameters).CountAsync() };

        public virtual async Task<TDto> Create(TCreate request)
        {
            var entity = request.Adapt<TEntity>();
            _db.Add(entity);
            await _db.SaveChangesAsync();
            return entity.Adapt<TDto>();
        }

        public virtual async Task Update(TUpdate request)
        {
            request.Adapt(await Find(request.Id));
            await _db.SaveChangesAsync();
        }

        public virtual async Task Delete(int id)
        {
            _db.Remove(await Find(id));
            await _db.SaveChangesAsync();
        }
    }
}
