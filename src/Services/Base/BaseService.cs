using System;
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
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;

namespace TorroRex.Services.Base
{
    /// <summary>
    /// The list, totals, get, create, update and delete that the portal's catalogs share, over one
    /// table; entities, requests and DTOs map by property name, and an audited row records the
    /// acting user. A service overrides what differs.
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

        /// <summary>A row by id; a missing id is refused with General.NotFound.</summary>
        protected virtual async Task<TEntity> Find(int id) =>
            await _db.Set<TEntity>().FindAsync(id) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public virtual async Task<TDto> Get(int id) => (await Find(id)).Adapt<TDto>();

        public virtual Task<BaseListResponse<TDto>> GetAll(TParameters parameters) => GetList<TDto>(parameters);

        /// <summary>A page of the list, sorted, with the count of all the rows the filters keep.</summary>
        protected async Task<BaseListResponse<TItem>> GetList<TItem>(TParameters parameters)
        {
            var query = Query(parameters);
            var rows = await query.SortBy(parameters).Page(parameters).ToListAsync();
            return new BaseListResponse<TItem> { Count = await query.CountAsync(), Data = rows.Adapt<List<TItem>>() };
        }

        public virtual async Task<TotalsBase> GetTotals(TParameters parameters) => new TotalsBase { Count = await Query(parameters).CountAsync() };

        public Task<TDto> Create(TCreate request) => Create(request, null);

        public virtual async Task<TDto> Create(TCreate request, int? userId)
        {
            var entity = request.Adapt<TEntity>();
            entity.Id = 0;
            if (entity is IAudited audited)
            {
                audited.CreatedBy = userId;
                audited.CreatedDate = DateTime.UtcNow;
            }
            _db.Add(entity);
            await _db.SaveChangesAsync();
            return entity.Adapt<TDto>();
        }

        public Task<TDto> Update(TUpdate request) => Update(request, null);

        public virtual async Task<TDto> Update(TUpdate request, int? userId)
        {
            var entity = await Find(request.Id);
            var created = entity is IAudited before ? (before.CreatedBy, before.CreatedDate) : default;
            request.Adapt(entity);
            if (entity is IAudited audited)
            {
                (audited.CreatedBy, audited.CreatedDate) = created;
                audited.UpdatedBy = userId;
                audited.UpdatedDate = DateTime.UtcNow;
            }
            await _db.SaveChangesAsync();
            return entity.Adapt<TDto>();
        }

        public virtual async Task Delete(int id)
        {
            _db.Remove(await Find(id));
            await _db.SaveChangesAsync();
        }
    }
}
