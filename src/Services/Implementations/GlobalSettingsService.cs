using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models.GlobalSettingsModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class GlobalSettingsService : BaseService<GlobalSettings, GlobalSettingsDTO, CreateGlobalSettingsRequest, UpdateGlobalSettingsRequest, GlobalSettingsParameters>, IGlobalSettingsService
    {
        /// <summary>Cancelled to drop every cached setting at once.</summary>
        private static CancellationTokenSource _cacheReset = new CancellationTokenSource();
        private readonly IMemoryCache _cache;

        public GlobalSettingsService(TorroRexOperationsDB db, IMemoryCache cache) : base(db)
        {
            _cache = cache;
        }

        public override async Task<GlobalSettingsDTO> Get(int id)
        {
            var key = await _db.GlobalSettings.Where(s => s.Id == id).Select(s => s.Key).FirstOrDefaultAsync()
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return await _cache.GetOrCreateAsync(key, entry =>
            {
                entry.AddExpirationToken(new CancellationChangeToken(_cacheReset.Token));
                return base.Get(id);
            });
        }

        /// <summary>A key that another setting holds is refused (General.AlreadyExists).</summary>
        private async Task Unique(CreateGlobalSettingsRequest request, int id)
        {
            if (await _db.GlobalSettings.AnyAsync(s => s.Key == request.Key && s.Id != id))
                throw new KSAException(KSAExceptionCode.General.AlreadyExists);
        }

        public override async Task<GlobalSettingsDTO> Create(CreateGlobalSettingsRequest request, int? userId)
        {
            await Unique(request, 0);
            return await base.Create(request, userId);
        }

        public override async Task<GlobalSettingsDTO> Update(UpdateGlobalSettingsRequest request, int? userId)
        {
            await Unique(request, request.Id);
            var key = (await Find(request.Id)).Key;
            var setting = await base.Update(request, userId);
            _cache.Remove(key);
            return setting;
        }

        public override async Task Delete(int id)
        {
            var key = (await Find(id)).Key;
            await base.Delete(id);
            _cache.Remove(key);
        }

        public void ClearCache()
        {
            Interlocked.Exchange(ref _cacheReset, new CancellationTokenSource()).Cancel();
        }

        public void ClearSelectedKeys(List<string> keys)
        {
            foreach (var key in keys)
                _cache.Remove(key);
        }
    }
}
