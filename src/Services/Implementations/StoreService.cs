using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.StoreModels;
using TorroRex.Entities.API.Models.StoreModels.Mobile;
using TorroRex.Entities.API.Models.StoreTypeModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Store;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class StoreService : BaseService<Store, StoreDetailView, AddStoreRequest, UpdateStoreRequest, StoreGridParameters>, IStoreService
    {
        public StoreService(TorroRexOperationsDB db) : base(db)
        {
        }

        protected override IQueryable<Store> Query(StoreGridParameters parameters) => base.Query(parameters).Include(s => s.StoreType);

        protected override async Task<Store> Find(int id) =>
            await _db.Stores.Include(s => s.StoreType).FirstOrDefaultAsync(s => s.Id == id) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public Task<BaseListResponse<StoreGridView>> GetStores(StoreGridParameters parameters) => GetList<StoreGridView>(parameters);

        public async Task<BaseListResponse<ExternalStoreModel>> GetAll() =>
            (await _db.Stores.AsNoTracking().OrderBy(s => s.Id).ToListAsync()).Adapt<List<ExternalStoreModel>>().ToListResponse();

        public async Task<BaseListResponse<string>> GetCities() =>
            (await _db.Stores.Where(s => s.City != null).Select(s => s.City).Distinct().OrderBy(c => c).ToListAsync()).ToListResponse();

        public async Task<BaseListResponse<string>> GetRegions() =>
            (await _db.Stores.Where(s => s.Region != null).Select(s => s.Region).Distinct().OrderBy(r => r).ToListAsync()).ToListResponse();

        public async Task<StoreTotals> GetStoreTotals(StoreGridParameters parameters) => new StoreTotals { Count = await Query(parameters).CountAsync() };

        public Task<StoreDetailView> EditStoreDetails(UpdateStoreRequest request, int userId) => Update(request, userId);

        public Task<StoreDetailView> AddStore(AddStoreRequest request, int userId) => Create(request, userId);

        public async Task ImportStores(IFormFile file, string sheetName, int? userId)
        {
            foreach (var row in ExcelReader.Read<AddStoreRequest>(file, sheetName))
            {
                if (string.IsNullOrWhiteSpace(row.NameEn))
                    throw new KSAException(KSAExceptionCode.Upload.InvalidFileFormat);
                var store = row.Adapt<Store>();
                (store.CreatedBy, store.CreatedDate) = (userId, DateTime.UtcNow);
                _db.Stores.Add(store);
            }
            await _db.SaveChangesAsync();
        }

        public async Task<BaseListResponse<StoreMobileModel>> GetStoreMobileView(MobileStoreParameters parameters, ServiceLanguage language)
        {
            var query = _db.Stores.AsNoTracking().Include(s => s.StoreType).AsQueryable();
            if (!string.IsNullOrEmpty(parameters.City))
                query = query.Where(s => s.City == parameters.City);
            if (!string.IsNullOrEmpty(parameters.Region))
                query = query.Where(s => s.Region == parameters.Region);
            if (parameters.StoreTypeId != null)
                query = query.Where(s => s.StoreTypeId == parameters.StoreTypeId);
            var stores = (await query.OrderBy(s => s.Id).ToListAsync()).Select(s => new StoreMobileModel
            {
                Id = s.Id,
                Name = language.Localize(s.NameEn, s.NameAr),
                StoreType = s.StoreType == null ? null : language.Localize(s.StoreType.NameEn, s.StoreType.NameAr),
                City = s.City,
                Region = s.Region,
                Address = language.Localize(s.AddressEn, s.AddressAr),
                Latitude = s.Latitude,
                Longitude = s.Longitude,
                PhoneNumber = s.PhoneNumber,
                WorkingHours = s.WorkingHours,
                IconImage = s.IconImage,
                Distance = Distance(parameters.Latitude, parameters.Longitude, s.Latitude, s.Longitude)
            }).OrderBy(s => s.Distance ?? double.MaxValue).ToList();
            return new BaseListResponse<StoreMobileModel> { Count = stores.Count, Data = stores.AsQueryable().Page(parameters) };
        }

        /// <summary>The great-circle distance in km between two places, when both are known.</summary>
        private static double? Distance(double? latitude1, double? longitude1, double? latitude2, double? longitude2)
        {
            if (latitude1 == null || longitude1 == null || latitude2 == null || longitude2 == null)
                return null;
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(latitude2.Value - latitude1.Value) / 2), 2)
                + Math.Cos(Radians(latitude1.Value)) * Math.Cos(Radians(latitude2.Value)) * Math.Pow(Math.Sin(Radians(longitude2.Value - longitude1.Value) / 2), 2);
            return Math.Round(6371 * 2 * Math.Asin(Math.Sqrt(a)), 2);
        }
    }

    public class StoreTypeService : BaseService<StoreType, StoreTypeDTO, CreateStoreTypeRequest, UpdateStoreTypeRequest, StoreTypeParameters>, IStoreTypeService
    {
        public StoreTypeService(TorroRexOperationsDB db) : base(db)
        {
        }
    }
}
