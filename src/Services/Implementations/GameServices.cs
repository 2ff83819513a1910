using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Alhilal;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.GamingModels;
using TorroRex.Entities.API.Models.VideoAPI;
using TorroRex.Entities.API.Models.WBK;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>The game app's games: a play is paid with an amount of one of the line's free units in the billing system, and kept.</summary>
    public class BenefitGameService : BaseService<GameConfiguration, BenefitGameDetailsView, AddGameConfigurationModel, BenefitGameDetailsView, BenefitGameParameters>, IBenefitGameService
    {
        private readonly HttpClient _bss;

        public BenefitGameService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db)
        {
            _bss = clients.CreateClient("Huawei");
        }

        protected override IQueryable<GameConfiguration> Query(BenefitGameParameters parameters) => base.Query(parameters).Include(g => g.Benefit);

        protected override async Task<GameConfiguration> Find(int id) =>
            await _db.GameConfigurations.Include(g => g.Benefit).FirstOrDefaultAsync(g => g.Id == id) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public Task<BaseListResponse<BenefitGameGridView>> GetGridView(BenefitGameParameters parameters) => GetList<BenefitGameGridView>(parameters);

        public Task<BenefitGameDetailsView> GetDetails(int id) => Get(id);

        public Task<TotalsBase> GetGridTotals(BenefitGameParameters parameters) => GetTotals(parameters);

        private async Task Benefit(int benefitId)
        {
            if (!await _db.FreeUnits.AnyAsync(f => f.Id == benefitId))
                throw new KSAException(KSAExceptionCode.General.NotFound);
        }

        public async Task Add(AddGameConfigurationModel model, int userId)
        {
            await Benefit(model.BenefitId);
            await Create(model, userId);
        }

        public async Task Update(BenefitGameDetailsView model, int userId)
        {
            await Benefit(model.BenefitId);
            await Update(model, (int?)userId);
        }

        public async Task<PlayGameResponse> PayForGame(PlayGameRequest request, int gameId, int clientId)
        {
            var game = await _db.GameConfigurations.Include(g => g.Benefit).FirstOrDefaultAsync(g => g.Id == gameId && g.IsActive) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var msisdn = await _db.LineOf(clientId, request.Msisdn);
            var left = await _bss.Bss<ChangeSubInfoRspMsg>(HttpMethod.Post, $"subscribers/{Uri.EscapeDataString(msisdn)}/freeUnits/{Uri.EscapeDataString(game.Benefit.Code)}/consume?amount={game.Cost}");
            var transaction = new GameTransaction { ClientId = clientId, GameConfigurationId = game.Id, BenefitId = game.BenefitId, Amount = game.Cost, Date = DateTime.UtcNow };
            _db.GameTransactions.Add(transaction);
            await _db.SaveChangesAsync();
            return new PlayGameResponse { TransactionId = transaction.Id, BenefitId = game.BenefitId, Amount = game.Cost, Remaining = decimal.Parse(left.ResultDesc, System.Globalization.CultureInfo.InvariantCulture) };
        }

        public async Task<PlayerInformationResponse> GetPlayerInformation(int clientId)
        {
            var transactions = (await _db.GameTransactions.AsNoTracking().Where(t => t.ClientId == clientId).OrderByDescending(t => t.Id).ToListAsync()).Adapt<List<GameTransactionDTO>>();
            return new PlayerInformationResponse { ClientId = clientId, Plays = transactions.Count, Transactions = transactions };
        }
    }

    /// <summary>Events and free tickets at the events service (the "Webook" client, JSON): a winner gets two tickets to the next event with seats.</summary>
    public class WBKService : IWBKService
    {
        private const int FreeTicketsPerWin = 2;
        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _webook;

        public WBKService(TorroRexOperationsDB db, IHttpClientFactory clients)
        {
            _db = db;
            _webook = clients.CreateClient("Webook");
        }

        public async Task<EventResponseDto> GetAvailableEvent(string msisdn)
        {
            msisdn = msisdn?.ToSaudiNationalNumber();
            return new EventResponseDto { Msisdn = msisdn, Events = await _webook.Call<List<EventDTO>>("Webook", HttpMethod.Get, "webook/events?msisdn=" + Uri.EscapeDataString(msisdn ?? "")) };
        }

        public async Task<TicketsResponse> FreeTickets(BookingTicketRequest request, int clientId, int gameId)
        {
            var msisdn = request.Msisdn.ToSaudiNationalNumber();
            var booking = await _webook.Call<TicketsResponse>("Webook", HttpMethod.Post, "webook/bookings", new { msisdn, request.Name, request.Email, quantity = FreeTicketsPerWin });
            _db.WebookTickets.Add(new WebookTicket { ClientId = clientId, GameId = gameId, Msisdn = msisdn, Email = request.Email, EventId = booking.EventId, BookingId = booking.BookingId, Date = DateTime.UtcNow });
            await _db.SaveChangesAsync();
            return booking;
        }
    }

    public class VideoAPIService : IVideoAPIService
    {
        private readonly HttpClient _vimeo;

        public VideoAPIService(IHttpClientFactory clients)
        {
            _vimeo = clients.CreateClient("Vimeo");
        }

        public Task<VimeoVideosResponse> GetVideos() => _vimeo.Call<VimeoVideosResponse>("Vimeo", HttpMethod.Get, "vimeo/videos");
    }

    /// <summary>Members of the partner club (the "Alhilal" client, JSON), by phone number.</summary>
    public class AlhilalService : IAlhilalService
    {
        private readonly HttpClient _club;

        public AlhilalService(IHttpClientFactory clients)
        {
            _club = clients.CreateClient("Alhilal");
        }

        private Task<T> Club<T>(HttpMethod method, string path, object body = null) => _club.Call<T>("Alhilal", method, "alhilal/customers" + path, body);

        private static string Path(CreateCustomerRequest request) => "/" + Uri.EscapeDataString(request.PhoneNumber.ToSaudiNationalNumber());

        public Task<CreateCustomerResponse> Create(CreateCustomerRequest request) =>
            Club<CreateCustomerResponse>(HttpMethod.Post, "", new { phoneNumber = request.PhoneNumber.ToSaudiNationalNumber(), request.Name, request.PromoterCode });

        public Task<CreateCustomerResponse> Activate(CreateCustomerRequest request) => Club<CreateCustomerResponse>(HttpMethod.Put, Path(request) + "/Active");

        public Task<CreateCustomerResponse> Deactivate(CreateCustomerRequest request) => Club<CreateCustomerResponse>(HttpMethod.Put, Path(request) + "/Inactive");

        public Task<CreateCustomerResponse> Update(CreateCustomerRequest request) => Club<CreateCustomerResponse>(HttpMethod.Put, Path(request), new { request.Name, request.PromoterCode });

        public async Task<CheckCustomerResponse> Check(string phoneNumber)
        {
            try
            {
                var member = await Club<CheckCustomerResponse>(HttpMethod.Get, Path(new CreateCustomerRequest { PhoneNumber = phoneNumber }));
                member.Exists = true;
                return member;
            }
            catch (KSAException e) when (e.Code == "Alhilal.CustomerNotFound")
            {
                return new CheckCustomerResponse { PhoneNumber = phoneNumber.ToSaudiNationalNumber() };
            }
        }
    }
}
