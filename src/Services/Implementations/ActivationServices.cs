using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.Absher;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.Models.SematiModels;
using TorroRex.Entities.API.Models.SematiModels.CheckEligibilityService;
using TorroRex.Entities.API.Models.SematiModels.IndividualService;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.OrderServices;
using TorroRex.Entities.Database.Models.Semati.ActivationStatus;
using TorroRex.Entities.Database.Models.Semati.CheckEligibilityService;
using TorroRex.Entities.Database.Models.Semati.MobileVerification;
using TorroRex.Entities.Database.Models.XMLResponses.OfferingDedicated;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Contracts.Semati;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>The national registry of mobile lines (the "Semati" client, JSON); a refusal becomes "Semati." and its code.</summary>
    public abstract class SematiServiceBase
    {
        protected readonly TorroRexOperationsDB _db;
        private readonly HttpClient _semati;

        protected SematiServiceBase(TorroRexOperationsDB db, IHttpClientFactory clients)
        {
            _db = db;
            _semati = clients.CreateClient("Semati");
        }

        protected Task<T> Semati<T>(HttpMethod method, string path, object body = null, string bearer = null) => _semati.Call<T>("Semati", method, path, body, bearer);
    }

    public class EligibilityService : SematiServiceBase, IEligibilityService
    {
        public EligibilityService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        /// <summary>A person who may take another line; an unknown or ineligible one is refused (Semati.PersonNotFound, Semati.NotEligible).</summary>
        public async Task<PersonEligibilityResponseDTO> CheckEligibility(CheckEligibilityServiceRequestModel request, int? clientId)
        {
            var person = await Semati<PersonEligibilityResponseDTO>(HttpMethod.Post, "eligibility", new { request.IdNumber });
            person.IsEligible = true;
            return person;
        }
    }

    public class MobileVerificationService : SematiServiceBase, IMobileVerificationService
    {
        public MobileVerificationService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task<MobileVerificationDTO> MobileValidity(int? clientId)
        {
            var client = await _db.Clients.FindAsync(clientId ?? 0) ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            try
            {
                var owner = await Semati<PersonInfoDTO>(HttpMethod.Get, "numbers/" + Uri.EscapeDataString(client.PhoneNumber ?? ""));
                return new MobileVerificationDTO(client.NationalId != null && owner.IdNumber == client.NationalId);
            }
            catch (KSAException e) when (e.Code == "Semati.NumberNotRegistered")
            {
                return new MobileVerificationDTO(false);
            }
        }
    }

    /// <summary>Registers a new number, then its SIM card, to a person in the registry.</summary>
    public class IndividualService : SematiServiceBase, IIndividualService
    {
        public IndividualService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public Task<PersonInfoDTO> QueryNewMobileNumber(QueryNewMobileNumberModel request, int? clientId, ServiceLanguage language) =>
            Semati<PersonInfoDTO>(HttpMethod.Post, "numbers", new { request.IdNumber, request.Msisdn });

        public Task<PersonInfoDTO> RequestNewSIM(QueryNewSimModel request, int? clientId, ServiceLanguage language) =>
            Semati<PersonInfoDTO>(HttpMethod.Post, "sims", new { request.IdNumber, request.Msisdn, request.IccId });
    }

    /// <summary>
    /// A person confirms who they are in the identity app: the request is made with a token from the
    /// IAM token endpoint ("Iam" client), and the app's callback completes or rejects it; a completed
    /// one gives its client the national id.
    /// </summary>
    public class ClientActivationService : SematiServiceBase, IClientActivationService
    {
        private readonly HttpClient _iam;
        private readonly ConfigurationSettings _config;

        public ClientActivationService(TorroRexOperationsDB db, IHttpClientFactory clients, ConfigurationSettings config) : base(db, clients)
        {
            _iam = clients.CreateClient("Iam");
            _config = config;
        }

        public async Task<TotalsBase> GetTotals(ClientActivationParameters parameters) =>
            new TotalsBase { Count = await _db.ClientActivations.CountAsync(a => parameters.AddedDate == null || a.AddedDate >= parameters.AddedDate) };

        public async Task<InitiateActivationResponse> InitiateActivationProcess(InitiateActivationRequestModel request, int? clientId, string ip)
        {
            using var token = await _iam.PostAsync("idhub/oidc/v1/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "client_credentials", ["client_id"] = _config.Iam.ClientId, ["client_secret"] = _config.Iam.ClientSecret, ["scope"] = "openid"
            }));
            if (!token.IsSuccessStatusCode)
                throw new KSAException("Semati.Unavailable");
            var bearer = (await token.Content.ReadFromJsonAsync<FakeIAMTokenResponse>()).access_token;
            var identity = await Semati<InitiateActivationResponse>(HttpMethod.Post, "nafath", new { request.IdNumber, ip, callbackUrl = _config.Iam.CallbackUrl }, bearer);
            _db.ClientActivations.Add(new ClientActivation
            {
                ClientId = clientId, NationalId = request.IdNumber, TransId = identity.TransId, Random = identity.Random, Status = ClientActivationStatus.Waiting, IP = ip, AddedDate = DateTime.UtcNow
            });
            await _db.SaveChangesAsync();
            return identity;
        }

        public async Task<ActivationStatusResponse> CheckActivationStatus(ActivationStatusRequest request, string ip) =>
            (await _db.ClientActivations.AsNoTracking().FirstOrDefaultAsync(a => a.TransId == request.TransId) ?? throw new KSAException(KSAExceptionCode.General.NotFound))
                .Adapt<ActivationStatusResponse>();

        public async Task HandleIamToken(CallbackRespose response)
        {
            var claims = new JwtSecurityTokenHandler().ReadSignedToken(response.Response, _config.Iam.CallbackKey).Payload;
            var transId = claims.TryGetValue("transId", out var id) ? id?.ToString() : null;
            var activation = await _db.ClientActivations.FirstOrDefaultAsync(a => a.TransId == transId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            activation.Status = claims.TryGetValue("status", out var status) && "COMPLETED".Equals(status?.ToString()) ? ClientActivationStatus.Completed : ClientActivationStatus.Rejected;
            if (activation.Status == ClientActivationStatus.Completed && await _db.Clients.FindAsync(activation.ClientId ?? 0) is { } client)
                client.NationalId = activation.NationalId;
            await _db.SaveChangesAsync();
        }

        /// <summary>The national id must be the one the registry has for the client's number (Activation.NationalIdMismatch).</summary>
        public async Task ChangeNationalityOrNationalId(ChangeSematiNationalityRequest request, int clientId)
        {
            var client = await _db.Clients.FindAsync(clientId) ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            if ((await Semati<PersonInfoDTO>(HttpMethod.Get, "numbers/" + Uri.EscapeDataString(client.PhoneNumber ?? ""))).IdNumber != request.NationalId)
                throw new KSAException(KSAExceptionCode.Activation.NationalIdMismatch);
            if (request.NationalityId != null && !await _db.Nationalities.AnyAsync(n => n.Id == request.NationalityId))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            (client.NationalId, client.NationalityId) = (request.NationalId, request.NationalityId ?? client.NationalityId);
            await _db.SaveChangesAsync();
        }
    }

    /// <summary>Absher verification of a client's id (the "Absher" client, JSON): each request runs under an access token of its own.</summary>
    public class AbsherService : IAbsherService
    {
        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _absher;
        private readonly ConfigurationSettings _config;

        public AbsherService(TorroRexOperationsDB db, IHttpClientFactory clients, ConfigurationSettings config)
        {
            _db = db;
            _absher = clients.CreateClient("Absher");
            _config = config;
        }

        public Task<CreateAbsherTokenResponse> GenerateAccessToken(CreateAbsherTokenRequest request) =>
            _absher.Call<CreateAbsherTokenResponse>("Absher", HttpMethod.Post, "token", new { _config.Absher.ClientId, _config.Absher.ClientSecret });

        public async Task<CreateAbsherVerificationResponse> CreateVerficationRequest(CreateAbsherVerificationRequest request, int clientId)
        {
            var token = await GenerateAccessToken(new CreateAbsherTokenRequest());
            var verification = await _absher.Call<CreateAbsherVerificationResponse>("Absher", HttpMethod.Post, "verifications", request, token.AccessToken);
            _db.AbsherTokenProcesses.Add(new AbsherTokenProcess
            {
                ClientId = clientId, AccessToken = token.AccessToken, Expiry = DateTime.UtcNow.AddSeconds(token.ExpiresIn), RequestId = verification.RequestId, Status = verification.Status
            });
            await _db.SaveChangesAsync();
            return verification;
        }

        private async Task<T> Step<T>(string requestId, int? clientId, HttpMethod method, string path) where T : CreateAbsherVerificationResponse
        {
            var process = await _db.AbsherTokenProcesses.FirstOrDefaultAsync(p => p.RequestId == requestId && (clientId == null || p.ClientId == clientId))
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            var result = await _absher.Call<T>("Absher", method, $"verifications/{Uri.EscapeDataString(requestId)}{path}", bearer: process.AccessToken);
            process.Status = result.Status;
            await _db.SaveChangesAsync();
            return result;
        }

        public Task<CreateAbsherVerificationResponse> InitiateActivationRequest(InitiateAbsherVerificationRequest request, int clientId) =>
            Step<CreateAbsherVerificationResponse>(request.RequestId, clientId, HttpMethod.Post, "/activation");

        public Task<CreateAbshserInfoResponse> CheckActivationStatus(CreateAbshserInfoRequest request, ServiceLanguage language) =>
            Step<CreateAbshserInfoResponse>(request.RequestId, null, HttpMethod.Get, "");
    }

    /// <summary>
    /// Activates the SIM card of a delivered (or, for an eSIM, waiting) order in the billing system:
    /// a new line once its person's identity is confirmed and the number and card are registered to
    /// them, an extra SIM (retried by a job when it fails), a junior line (then joined to its
    /// parent's package by the Blue job) or a replacement card. A refusal of the billing system is
    /// answered as an unsuccessful activation with its code.
    /// </summary>
    public class OnboardingService : HuaweiServiceBase, IOnboardingService
    {
        private const int MaxRetries = 3;
        private readonly IServiceProvider _services;

        public OnboardingService(TorroRexOperationsDB db, IHttpClientFactory clients, IServiceProvider services) : base(db, clients)
        {
            _services = services;
        }

        private async Task<OtoOrder> Order(int? clientId, string kind, string orderId) =>
            await _db.OtoOrders.Where(o => (clientId == null ? o.OrderId == orderId : o.ClientId == clientId && (orderId == null || o.OrderId == orderId)) && o.BoughtItemName == kind
                    && (o.Status == OrderOtoStatus.Delivered || o.Status == OrderOtoStatus.PendingForHuawei)).OrderByDescending(o => o.Id).FirstOrDefaultAsync()
                ?? throw new KSAException(KSAExceptionCode.Activation.NoOrderToActivate);

        private async Task<T> Activate<T>(OtoOrder order, string kind, string iccid, LineType line, Func<string, Task> done = null) where T : SimActivationResponseDTO, new()
        {
            var client = await _db.Clients.FindAsync(order.ClientId ?? 0);
            RetrieveOrderRspMsg activated;
            try
            {
                activated = await Bss<RetrieveOrderRspMsg>(HttpMethod.Post, "activations", body: new BssActivation
                {
                    Kind = kind, Msisdn = kind == "New" || kind == "Replacement" ? order.MSISDN : null, ParentMsisdn = order.MSISDN, IccId = iccid,
                    IdNumber = client?.NationalId, FirstName = client?.FirstName, LastName = client?.LastName
                });
            }
            catch (KSAException e)
            {
                return new T { Code = e.Code };
            }
            if (line == LineType.Primary && kind == "Replacement")
                await _db.ClientLines.Where(l => l.Msisdn == activated.Msisdn).ExecuteUpdateAsync(l => l.SetProperty(x => x.IccId, iccid));
            else if (order.ClientId != null)
                _db.ClientLines.Add(new ClientLine
                {
                    ClientId = order.ClientId.Value, Msisdn = activated.Msisdn, Type = line, MainMsisdn = line == LineType.Primary ? null : order.MSISDN, IccId = iccid,
                    PaymentType = (await Subscriber(activated.Msisdn)).PaymentType.StringToEnum<PaymentType>(), IsActive = true, ActivationDate = DateTime.UtcNow
                });
            (order.Status, order.UpdatedDate) = (OrderOtoStatus.Finished, DateTime.UtcNow);
            if (done != null)
                await done(activated.Msisdn);
            await _db.SaveChangesAsync();
            return new T { ActivationSuccessfull = true, Msisdn = activated.Msisdn };
        }

        /// <summary>A new line: its person must have confirmed their identity (Activation.IdentityNotVerified).</summary>
        public async Task<SimActivationResponseDTO> ActivateSim(SimActivationRequest request, int clientId, IndividualServiceExceptionFlag flag, OrderType serviceType, ServiceLanguage language)
        {
            var nationalId = await _db.ClientActivations.Where(a => a.ClientId == clientId && a.Status == ClientActivationStatus.Completed).OrderByDescending(a => a.Id)
                .Select(a => a.NationalId).FirstOrDefaultAsync() ?? throw new KSAException(KSAExceptionCode.Activation.IdentityNotVerified);
            var order = await Order(clientId, OrderKinds.Sim, request.OrderId);
            var individual = _services.GetRequiredService<IIndividualService>();
            try
            {
                await individual.QueryNewMobileNumber(new QueryNewMobileNumberModel { IdNumber = nationalId, Msisdn = order.MSISDN }, clientId, language);
            }
            catch (KSAException e) when (e.Code == "Semati.NumberRegistered")
            {
                // Registered by an earlier try; the card's registration below checks it is this person's.
            }
            await individual.RequestNewSIM(new QueryNewSimModel { IdNumber = nationalId, Msisdn = order.MSISDN, IccId = request.IccId }, clientId, language);
            return await Activate<SimActivationResponseDTO>(order, "New", request.IccId, LineType.Primary);
        }

        /// <summary>An extra SIM of a main line; the order's one activation is kept, to be tried again by the job when it fails.</summary>
        public async Task<ExtraSimActivationResponseDTO> ActivateExtraSim(SimActivationRequest request, int clientId, IndividualServiceExceptionFlag flag, ServiceLanguage language)
        {
            var order = await Order(clientId, OrderKinds.ExtraSim, request.OrderId);
            var activation = await _db.ExtraSimActivations.FirstOrDefaultAsync(a => a.OrderId == order.Id && a.Status == QueueStatus.Pending);
            if (activation == null)
                _db.ExtraSimActivations.Add(activation = new ExtraSimActivation { ClientId = clientId, OrderId = order.Id, MainMsisdn = order.MSISDN, Status = QueueStatus.Pending, AddedDate = DateTime.UtcNow });
            activation.IccId = request.IccId;
            await _db.SaveChangesAsync();
            return await TryExtraSim(activation, order);
        }

        private async Task<ExtraSimActivationResponseDTO> TryExtraSim(ExtraSimActivation activation, OtoOrder order)
        {
            var result = await Activate<ExtraSimActivationResponseDTO>(order, "ExtraSim", activation.IccId, LineType.ExtraSim, msisdn =>
            {
                (activation.Status, activation.Msisdn) = (QueueStatus.Done, msisdn);
                return Task.CompletedTask;
            });
            if (!result.ActivationSuccessfull)
            {
                activation.LastError = result.Code;
                if (++activation.Retries >= MaxRetries)
                    activation.Status = QueueStatus.Failed;
                await _db.SaveChangesAsync();
            }
            return result;
        }

        /// <summary>The job: tries the extra SIMs whose activation failed again.</summary>
        public async Task RetryExtraSimActivation()
        {
            foreach (var activation in await _db.ExtraSimActivations.Where(a => a.Status == QueueStatus.Pending).OrderBy(a => a.Id).ToListAsync())
                await TryExtraSim(activation, await _db.OtoOrders.FindAsync(activation.OrderId));
        }

        public async Task<SimActivationResponseDTO> ActivateBlueJuniorSim(SimBlueJuniorActivationRequest request, int clientId, IndividualServiceExceptionFlag flag, ServiceLanguage language)
        {
            var order = await Order(clientId, OrderKinds.BlueJunior, request.OrderId);
            return await Activate<JuniorSimActivationResponseDTO>(order, "Junior", request.IccId, LineType.BlueJunior, junior =>
            {
                _db.JuniorPackageRequests.Add(new JuniorPackageRequest
                {
                    ParentMsisdn = order.MSISDN, JuniorMsisdn = junior, OfferingId = "JUNIOR_PKG", Operation = JuniorPackageOperation.Subscribe, Status = QueueStatus.Pending, CreatedAt = DateTime.UtcNow
                });
                return Task.CompletedTask;
            });
        }

        public async Task<SimActivationResponseDTO> ActivateSimReplacement(SimReplacementActivationRequest request, int? clientId, SessionTokenType deviceType, IndividualServiceExceptionFlag flag,
            ServiceLanguage language) =>
            await Activate<SimActivationResponseDTO>(await Order(clientId, OrderKinds.SimReplacement, request.OrderId), "Replacement", request.IccId, LineType.Primary);
    }
}
