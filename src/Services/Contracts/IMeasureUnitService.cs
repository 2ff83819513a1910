using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.MeasureUnitModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IMeasureUnitService
    {
        Task<MeasureUnitDTO> Create(CreateMeasureUnitRequest request);
        Task<MeasureUnitDTO> Update(UpdateMeasureUnitRequest request);
        Task<MeasureUnitDTO> Get(int id);
        Task<BaseListResponse<MeasureUnitDTO>> GetAll(MeasureUnitParameters parameters);
        Task<TotalsBase> GetTotals(MeasureUnitParameters parameters);
        /// <summary>Deletes a measure unit softly, once no free unit uses it.</summary>
        Task Delete(int id);
    }
}
