using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CarouselModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface ICarouselEntityService
    {
        Task<BaseListResponse<CarouselListViewEntity>> GetAll(CarouselParameters parameters);
        Task<CarouselEntityDetailsView> Update(CarouselEntityEdit details, int? userId);
        Task<CarouselEntityDetailsView> Get(int id);
        Task Delete(int id);
        Task<TotalsBase> GetCarouselTotals(CarouselParameters parameters);
        /// <summary>Adds an item pointing at an object of its carousel's type.</summary>
        Task<CarouselEntityDetailsView> AddCarousel(AddCarouselRequestDTO details, int? userId);
        /// <summary>The objects an item of this carousel type may point at.</summary>
        Task<BaseListResponse<ReferencedObjectDto>> GetReferencedObjects(CarouselType type);
        BaseListResponse<CarouselTypeDto> GetTypes();
        /// <summary>The active items of a carousel, in order, in the client's language.</summary>
        Task<BaseListResponse<MobileCarouselEntity>> GetActive(CarouselType type, ServiceLanguage language);
    }
}
