using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IClientActivationService
    {
        Task<TotalsBase> GetTotals(ClientActivationParameters parameters);
        Task ChangeNationalityOrNationalId(ChangeSematiNationalityRequest request, int clientId);
    }
}
