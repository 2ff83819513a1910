using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CareerVacancyModels.DTO;
using TorroRex.Entities.API.Models.CareerVacancyModels.Requests;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface ICareerVacancyService
    {
        Task<CareerVacancyExtendDTO> Get(int id);
        Task<CareerVacancyExtendDTO> Create(CreateCareerVacancyRequest request, int? userId);
        Task Delete(int id);
        Task<CareerVacancyExtendDTO> Update(UpdateCareerVacancyRequest request, int? userId);
        Task<BaseListResponse<CareerVacancyExtendDTO>> GetAll(CareerVacancyParameters parameters);
        Task<TotalsBase> GetCareerVacancyTotals(CareerVacancyParameters parameters);
        /// <summary>Keeps an application to a visible vacancy: its file in the applications folder, and its record.</summary>
        Task SubmitApplication(SubmitApplicationRequest request);
    }
}
