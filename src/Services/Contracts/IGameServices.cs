using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Alhilal;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.GamingModels;
using TorroRex.Entities.API.Models.VideoAPI;
using TorroRex.Entities.API.Models.WBK;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.Services.Services.Contracts
{
    public interface IBenefitGameService
    {
        Task<BaseListResponse<BenefitGameGridView>> GetGridView(BenefitGameParameters parameters);
        Task<BenefitGameDetailsView> GetDetails(int id);
        Task Add(AddGameConfigurationModel model, int userId);
        Task Update(BenefitGameDetailsView model, int userId);
        Task Delete(int id);
        Task<TotalsBase> GetGridTotals(BenefitGameParameters parameters);
        Task<PlayGameResponse> PayForGame(PlayGameRequest request, int gameId, int clientId);
        Task<PlayerInformationResponse> GetPlayerInformation(int clientId);
    }

    public interface IWBKService
    {
        Task<EventResponseDto> GetAvailableEvent(string msisdn);
        Task<TicketsResponse> FreeTickets(BookingTicketRequest request, int clientId, int gameId);
    }

    public interface IVideoAPIService
    {
        Task<VimeoVideosResponse> GetVideos();
    }

    public interface IAlhilalService
    {
        Task<CreateCustomerResponse> Create(CreateCustomerRequest request);
        Task<CreateCustomerResponse> Activate(CreateCustomerRequest request);
        Task<CreateCustomerResponse> Deactivate(CreateCustomerRequest request);
        Task<CreateCustomerResponse> Update(CreateCustomerRequest request);
        Task<CheckCustomerResponse> Check(string phoneNumber);
    }
}
