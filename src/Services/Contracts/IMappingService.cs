using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.MappingModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    /// <summary>The number category mappings.</summary>
    public interface IMappingService
    {
        Task<BaseListResponse<NumberCategoryMappingDto>> GetNumberCategories(NumberCategoryMappingParameters parameters);
        Task<NumberCategoryMappingDto> GetNumberCategoryMapping(int id);
        Task<NumberCategoryMappingDto> AddNumberCategoryMapping(NumberCategoryMappingRequest request);
        Task<NumberCategoryMappingDto> UpdateNumberCategoryMapping(NumberCategoryMappingRequest request);
        Task DeleteNumberCategoryMapping(int id);
        Task<TotalsBase> GetTotals(NumberCategoryMappingParameters parameters);
    }
}
