using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models.AccountModels;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.MeasureUnitModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class FreeUnitService : BaseService<FreeUnit, FreeUnitDTO, CreateFreeUnitRequest, UpdateFreeUnitRequest, FreeUnitViewParameters>, IFreeUnitService
    {
        public FreeUnitService(TorroRexOperationsDB db) : base(db)
        {
        }

        protected override IQueryable<FreeUnit> Query(FreeUnitViewParameters parameters) => base.Query(parameters).Include(f => f.MeasureUnit);

        Task<BaseListResponse<FreeUnitView>> IFreeUnitService.GetAll(FreeUnitViewParameters parameters) => GetList<FreeUnitView>(parameters);
    }

    /// <summary>Measure units are deleted softly: a deleted one is kept but no longer listed or found.</summary>
    public class MeasureUnitService : BaseService<MeasureUnit, MeasureUnitDTO, CreateMeasureUnitRequest, UpdateMeasureUnitRequest, MeasureUnitParameters>, IMeasureUnitService
    {
        public MeasureUnitService(TorroRexOperationsDB db) : base(db)
        {
        }

        protected override IQueryable<MeasureUnit> Query(MeasureUnitParameters parameters) => base.Query(parameters).Where(m => !m.IsDeleted);

        protected override async Task<MeasureUnit> Find(int id) =>
            await _db.MeasureUnits.FirstOrDefaultAsync(m => m.Id == id && !m.IsDeleted) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        /// <summary>A measure unit that a free unit uses is refused with General.ItemInUse.</summary>
        public override async Task Delete(int id)
        {
            var measureUnit = await Find(id);
            if (await _db.FreeUnits.AnyAsync(f => f.MeasureUnitId == id))
                throw new KSAException(KSAExceptionCode.General.ItemInUse);
            measureUnit.IsDeleted = true;
            await _db.SaveChangesAsync();
        }
    }
}
