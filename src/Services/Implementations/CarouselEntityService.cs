using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CarouselModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class CarouselEntityService : BaseService<CarouselEntity, CarouselEntityDetailsView, AddCarouselRequestDTO, CarouselEntityEdit, CarouselParameters>, ICarouselEntityService
    {
        public CarouselEntityService(TorroRexOperationsDB db) : base(db)
        {
        }

        Task<BaseListResponse<CarouselListViewEntity>> ICarouselEntityService.GetAll(CarouselParameters parameters) => GetList<CarouselListViewEntity>(parameters);

        public Task<TotalsBase> GetCarouselTotals(CarouselParameters parameters) => GetTotals(parameters);

        public async Task<CarouselEntityDetailsView> AddCarousel(AddCarouselRequestDTO details, int? userId)
        {
            await EnsureReferencedObject(details);
            return await Create(details, userId);
        }

        public override async Task<CarouselEntityDetailsView> Update(CarouselEntityEdit details, int? userId)
        {
            await EnsureReferencedObject(details);
            return await base.Update(details, userId);
        }

        public async Task<BaseListResponse<ReferencedObjectDto>> GetReferencedObjects(CarouselType type)
        {
            return (await ReferencedObjects(type).ToListAsync()).ToListResponse();
        }

        public BaseListResponse<CarouselTypeDto> GetTypes()
        {
            return Enum.GetValues<CarouselType>().Select(t => new CarouselTypeDto { Id = (int)t, Name = t.GetDescriptionDTO().English }).ToListResponse();
        }

        public async Task<BaseListResponse<MobileCarouselEntity>> GetActive(CarouselType type, ServiceLanguage language)
        {
            var items = await _db.CarouselEntities.AsNoTracking().Where(c => c.Type == type && c.IsActive).OrderBy(c => c.Order).ToListAsync();
            return items.Select(c => new MobileCarouselEntity
            {
                Id = c.Id,
                Type = c.Type,
                ReferencedObjectId = c.ReferencedObjectId,
                Title = language.Localize(c.TitleEn, c.TitleAr),
                ImageUrl = c.ImageUrl
            }).ToListResponse();
        }

        /// <summary>An item may point only at an object of its carousel's type.</summary>
        private async Task EnsureReferencedObject(AddCarouselRequestDTO details)
        {
            if (!await ReferencedObjects(details.Type).AnyAsync(o => o.Id == details.ReferencedObjectId))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
        }

        private IQueryable<ReferencedObjectDto> ReferencedObjects(CarouselType type) => type switch
        {
            CarouselType.HeroPackage => _db.HeroPackages.Select(h => new ReferencedObjectDto { Id = h.Id, Name = h.TitleEn }),
            CarouselType.Entertainment => _db.Entertainments.Select(e => new ReferencedObjectDto { Id = e.Id, Name = e.TitleEn }),
            _ => throw new KSAException(KSAExceptionCode.General.InvalidData)
        };
    }
}
