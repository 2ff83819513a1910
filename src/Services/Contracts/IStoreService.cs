using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.StoreModels;
using TorroRex.Entities.API.Models.StoreModels.Mobile;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Store;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IStoreService
    {
        Task<BaseListResponse<StoreGridView>> GetStores(StoreGridParameters parameters);
        /// <summary>Every store.</summary>
        Task<BaseListResponse<ExternalStoreModel>> GetAll();
        /// <summary>The cities that have stores.</summary>
        Task<BaseListResponse<string>> GetCities();
        /// <summary>The regions that have stores.</summary>
        Task<BaseListResponse<string>> GetRegions();
        Task<StoreTotals> GetStoreTotals(StoreGridParameters parameters);
        Task<StoreDetailView> Get(int id);
        Task<StoreDetailView> EditStoreDetails(UpdateStoreRequest request, int userId);
        Task<StoreDetailView> AddStore(AddStoreRequest request, int userId);
        Task Delete(int id);
        /// <summary>
        /// Adds a store per row of a sheet of an xlsx workbook, whose first row names the columns
        /// (the store's properties); a workbook that can't be read, a missing sheet or a row without
        /// NameEn is refused with Upload.InvalidFileFormat, and then no row is added.
        /// </summary>
        Task ImportStores(IFormFile file, string sheetName, int? userId);
        Task<BaseListResponse<StoreMobileModel>> GetStoreMobileView(MobileStoreParameters parameters, ServiceLanguage language);
    }
}
