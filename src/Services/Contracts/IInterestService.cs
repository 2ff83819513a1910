using System.Threading.Tasks;
using TorroRex.Entities.API.Models.InterestModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface IInterestService
    {
        Task<InterestDetailsView> EditDetails(int id, InterestDTO details, int userId);
        Task<InterestDetailsView> AddInterest(InterestDTO details, int userId);
        Task Delete(int id);
        /// <summary>Replaces a client's chosen interests.</summary>
        Task SaveSelected(ClientInterestsRequest request, int clientId);
    }
}
