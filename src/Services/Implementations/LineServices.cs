using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CallScreen;
using TorroRex.Entities.API.Models.CallScreenOptionDto;
using TorroRex.Entities.API.Models.CountryModels;
using TorroRex.Entities.API.Models.EsimInformation;
using TorroRex.Entities.API.Models.EtisalModels;
using TorroRex.Entities.API.Models.EtisalModels.CreateTT;
using TorroRex.Entities.API.Models.EtisalModels.GetAllTTByNumber;
using TorroRex.Entities.API.Models.EtisalModels.GetAllTTPaths;
using TorroRex.Entities.API.Models.EtisalModels.GetTTByID;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.LineTempSuspension;
using TorroRex.Entities.API.Models.LineTermination;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.Models.T2Models;
using TorroRex.Entities.API.Models.TCC;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.CallScreenServices;
using TorroRex.Entities.Database.Models.OrderServices;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Database.Models.XMLResponses.CustomerServices;
using TorroRex.Entities.Database.Models.XMLResponses.OfferingDedicated;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class TroubleTicketsHuaweiService : HuaweiServiceBase, ITroubleTicketsHuaweiService
    {
        public TroubleTicketsHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task<TroubleTicketDetailsDTO> CreateTroubleTicket(CreateTroubleTicketRequest request, ServiceLanguage language, int? clientId)
        {
            var ticket = request.Adapt<BssTicket>();
            ticket.Msisdn = await _db.LineOf(clientId, request.PhoneNumber);
            return await Bss<BssTicket>(HttpMethod.Post, "tickets", body: ticket);
        }

        public async Task<QueryTroubleTicketListDTO> QueryTroubleTicketList(QueryTroubleTicketListRequest request, ServiceLanguage language, int? clientId)
        {
            static bool In(string list, string value) =>
                string.IsNullOrEmpty(list) || list.Split(',', StringSplitOptions.TrimEntries).Contains(value, StringComparer.OrdinalIgnoreCase);
            var msisdn = await _db.LineOf(clientId, request.PhoneNumber);
            var tickets = (await Bss<List<BssTicket>>(HttpMethod.Get, "tickets?msisdn=" + Uri.EscapeDataString(msisdn), "ArrayOfTicket"))
                .Where(t => In(request.StatusList, t.Status) && In(request.TypeList, t.Type) && (request.Priority == 0 || t.Priority == request.Priority)
                    && In(request.CaseType, t.CaseType) && In(request.CaseSubType, t.CaseSubType)
                    && (request.CreatedAtStart == null || t.CreatedAt >= request.CreatedAtStart) && (request.CreatedAtEnd == null || t.CreatedAt <= request.CreatedAtEnd))
                .OrderByDescending(t => t.CreatedAt).ToList<TroubleTicketDetailsDTO>();
            return new QueryTroubleTicketListDTO { Total = tickets.Count, Tickets = tickets };
        }

        public async Task<TroubleTicketDetailsDTO> QueryTroubleTicketDetails(string serialNumber, ServiceLanguage language) =>
            await Bss<BssTicket>(HttpMethod.Get, "tickets/" + Uri.EscapeDataString(serialNumber));
    }

    /// <summary>
    /// Tickets in the Etisal ticket system (the "EtisalTroubleTickets" client, JSON), on the client's
    /// numbers; a refusal becomes "Etisal." and the system's code. The 330330 reports are our own list.
    /// </summary>
    public class EtisalTroubleTicketsHuaweiService : IEtisalTroubleTicketsHuaweiService
    {
        private static readonly (string Key, string En, string Ar)[] ReportTypeList =
        {
            ("Spam", "Spam", "إزعاج"),
            ("Fraud", "Fraud", "احتيال")
        };

        private static readonly (string Type, string Key, string En, string Ar)[] ReportList =
        {
            ("Spam", "SpamSms", "Advertising messages", "رسائل إعلانية"),
            ("Spam", "SpamCall", "Advertising calls", "مكالمات إعلانية"),
            ("Fraud", "FraudCall", "A caller asking for bank details", "متصل يطلب بيانات بنكية"),
            ("Fraud", "FraudSms", "A message with a suspicious link", "رسالة برابط مشبوه")
        };

        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _etisal;

        public EtisalTroubleTicketsHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients)
        {
            _db = db;
            _etisal = clients.CreateClient("EtisalTroubleTickets");
        }

        private Task<T> Call<T>(HttpMethod method, string path, object body = null) => _etisal.Call<T>("Etisal", method, path, body);

        private async Task<MobileCreateTTDTO> Create(EtisalTicket ticket, int? clientId, SessionTokenType deviceType)
        {
            ticket.Msisdn = await _db.LineOf(clientId, ticket.PhoneNumber);
            ticket.DeviceType = deviceType.ToString();
            return (await Call<EtisalTicket>(HttpMethod.Post, "tickets", ticket)).Adapt<MobileCreateTTDTO>();
        }

        public Task<MobileCreateTTDTO> CreateTroubleTicket(CreateEtisalTroubleTicketRequest request, ServiceLanguage language, int? clientId, SessionTokenType deviceType)
        {
            var ticket = request.Adapt<EtisalTicket>();
            ticket.Kind = "General";
            return Create(ticket, clientId, deviceType);
        }

        public Task<MobileCreateTTDTO> CreateDeleteMyLineTroubleTicket(ServiceLanguage language, int? clientId, SessionTokenType deviceType) =>
            Create(new EtisalTicket { Kind = "DeleteMyLine", RequestType = "DeleteMyLine" }, clientId, deviceType);

        public Task<MobileCreateTTDTO> CreateRefundTroubleTicket(CreateRefundTroubleTicket request, ServiceLanguage language, int? clientId, SessionTokenType deviceType) =>
            Create(new EtisalTicket { Kind = "Refund", RequestType = "Refund", PhoneNumber = request.PhoneNumber, Amount = request.Amount, Iban = request.Iban, Description = request.Description },
                clientId, deviceType);

        /// <summary>A report to 330330: CaseType is one of the report types, CaseSubType one of its reports.</summary>
        public Task<MobileCreateTTDTO> Create330330ReportsTicket(CreateTroubleTicketRequest request, ServiceLanguage language, int? clientId, SessionTokenType deviceType)
        {
            if (!ReportList.Any(r => r.Type == request.CaseType && r.Key == request.CaseSubType))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            return Create(new EtisalTicket { Kind = "330330", RequestType = "330330", PhoneNumber = request.PhoneNumber, ReportType = request.CaseType, Report = request.CaseSubType,
                Description = request.Description }, clientId, deviceType);
        }

        public async Task<BaseListResponse<MobileGetAllTTByNumberDTO>> QueryTroubleTicketList(MobileTroubleTicketsParameters parameters, ServiceLanguage language, int? clientId)
        {
            var msisdn = await _db.LineOf(clientId, parameters.PhoneNumber);
            var list = await Call<EtisalTicketList>(HttpMethod.Get, $"tickets?msisdn={Uri.EscapeDataString(msisdn)}&page={parameters.Page}&size={parameters.PerPage}");
            return new BaseListResponse<MobileGetAllTTByNumberDTO> { Count = list.Count, Data = list.Tickets.Adapt<List<MobileGetAllTTByNumberDTO>>() };
        }

        /// <summary>A ticket on another's number is not found.</summary>
        public async Task<MobileGetTTByIDDTO> QueryTroubleTicketDetails(long id, ServiceLanguage language, int? clientId)
        {
            var ticket = await Call<EtisalTicket>(HttpMethod.Get, "tickets/" + id);
            if (!await _db.Owns(clientId, ticket.Msisdn))
                throw new KSAException(KSAExceptionCode.General.NotFound);
            var details = ticket.Adapt<MobileGetTTByIDDTO>();
            var path = (await Paths(new MobileTroubleTicketPathsParameters { RequestType = ticket.RequestType, LineTypeId = ticket.LineTypeId, MainRequestId = ticket.MainRequestId,
                SubRequest1Id = ticket.SubRequest1Id })).FirstOrDefault(p => p.SubRequest2.Id == ticket.SubRequest2Id);
            if (path != null)
                (details.LineType, details.MainRequest, details.SubRequest1, details.SubRequest2) = (Name(path.LineType, language), Name(path.MainRequest, language),
                    Name(path.SubRequest1, language), Name(path.SubRequest2, language));
            return details;
        }

        private static string Name(EtisalPathNode node, ServiceLanguage language) => language.Localize(node.En, node.Ar);

        /// <summary>The ticket paths that go through the steps chosen so far.</summary>
        private async Task<List<EtisalTicketPath>> Paths(MobileTroubleTicketPathsParameters p) =>
            (await Call<List<EtisalTicketPath>>(HttpMethod.Get, "paths")).Where(x => (p.RequestType == null || x.RequestType == p.RequestType)
                && (p.LineTypeId == null || x.LineType.Id == p.LineTypeId) && (p.MainRequestId == null || x.MainRequest.Id == p.MainRequestId)
                && (p.SubRequest1Id == null || x.SubRequest1.Id == p.SubRequest1Id)).ToList();

        private static BaseListResponse<T> Nodes<T>(IEnumerable<EtisalPathNode> nodes, ServiceLanguage language) where T : LineTypeDTO, new() =>
            nodes.GroupBy(n => n.Id).Select(g => new T { Id = g.Key, Name = Name(g.First(), language) }).ToListResponse();

        public async Task<BaseListResponse<string>> GetRequestTypes(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language) =>
            (await Paths(parameters)).Select(p => p.RequestType).Distinct().ToListResponse();

        public async Task<BaseListResponse<LineTypeDTO>> GetLineTypes(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language) =>
            Nodes<LineTypeDTO>((await Paths(parameters)).Select(p => p.LineType), language);

        public async Task<BaseListResponse<MainRequestDTO>> GetMainRequests(string requestType, MobileTroubleTicketPathsParameters parameters, ServiceLanguage language)
        {
            parameters.RequestType = requestType;
            return Nodes<MainRequestDTO>((await Paths(parameters)).Select(p => p.MainRequest), language);
        }

        public async Task<BaseListResponse<SubRequest1DTO>> GetSubRequest1List(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language, int? clientId) =>
            Nodes<SubRequest1DTO>((await Paths(parameters)).Select(p => p.SubRequest1), language);

        public async Task<BaseListResponse<SubRequest2DTO>> GetSubRequest2List(MobileTroubleTicketPathsParameters parameters, ServiceLanguage language, int? clientId) =>
            Nodes<SubRequest2DTO>((await Paths(parameters)).Select(p => p.SubRequest2), language);

        public Task<List<AllReports>> Get330330ReportRequests(string key, ServiceLanguage language) =>
            Task.FromResult(ReportList.Where(r => key == null || r.Type == key).Select(r => new AllReports { Key = r.Key, Name = language.Localize(r.En, r.Ar) }).ToList());

        public List<ReportTypes> Get330330ReportTypes(ServiceLanguage language) =>
            ReportTypeList.Select(r => new ReportTypes { Key = r.Key, Name = language.Localize(r.En, r.Ar) }).ToList();
    }

    /// <summary>Screening and country blocks are add-on offerings of the line in the billing system; blocked numbers are kept here.</summary>
    public class CallScreenService : HuaweiServiceBase, ICallScreenService
    {
        public CallScreenService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        private Task<List<ScreeningOption>> Options(bool countries) =>
            _db.ScreeningOptions.AsNoTracking().Where(o => o.IsCountry == countries).OrderBy(o => o.Id).ToListAsync();

        private async Task<HashSet<string>> Purchased(int? clientId, string msisdn) =>
            (await Subscriber(await _db.LineOf(clientId, msisdn))).Supplementary.Select(s => s.OfferingId).ToHashSet();

        private static ScreeningCountryDTO Country(ScreeningOption option, ServiceLanguage language) =>
            new ScreeningCountryDTO { Code = option.Code, Name = language.Localize(option.NameEn, option.NameAr), OfferId = option.OfferId };

        private async Task<ChangeSupplementaryOfferingResponseDTO> Change(int? clientId, string msisdn, ScreeningOption option, bool add)
        {
            var line = Uri.EscapeDataString(await _db.LineOf(clientId, msisdn));
            var offering = Uri.EscapeDataString(option.OfferId);
            var order = add ? await Bss<RetrieveOrderRspMsg>(HttpMethod.Post, $"subscribers/{line}/supplementary?offeringId={offering}")
                : await Bss<RetrieveOrderRspMsg>(HttpMethod.Delete, $"subscribers/{line}/supplementary/{offering}");
            return new ChangeSupplementaryOfferingResponseDTO { OrderId = order.OrderId, OfferingId = option.OfferId, Status = order.Status };
        }

        private async Task<ScreeningOption> Option(bool country, string key) =>
            await _db.ScreeningOptions.AsNoTracking().FirstOrDefaultAsync(o => o.IsCountry == country && (country ? o.OfferId == key : o.Code == key))
            ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<BaseListResponse<CallScreenOptionDto>> GetBlockingStatus(int? clientId, ServiceLanguage language, string msisdn)
        {
            var purchased = await Purchased(clientId, msisdn);
            return (await Options(false)).Select(o => new CallScreenOptionDto
            {
                ScreeningType = o.Code, Name = language.Localize(o.NameEn, o.NameAr), OfferId = o.OfferId, IsSubscribed = purchased.Contains(o.OfferId)
            }).ToListResponse();
        }

        /// <summary>The line's blocked numbers, leaving out temporary blocks that have ended.</summary>
        public async Task<BaseListResponse<BlackListDto>> GetAllBlacklist(int? clientId, string msisdn)
        {
            var line = await _db.LineOf(clientId, msisdn);
            return (await _db.CallScreenBlacklists.AsNoTracking().Where(b => b.Msisdn == line && (b.IsBlockedPermanently || b.BlockedUntil > DateTime.UtcNow))
                .OrderBy(b => b.Id).ToListAsync()).Adapt<List<BlackListDto>>().ToListResponse();
        }

        public async Task<BaseListResponse<ScreeningCountryDTO>> GetBlockedCountries(int? clientId, string msisdn, ServiceLanguage language)
        {
            var purchased = await Purchased(clientId, msisdn);
            return (await Options(true)).Where(o => purchased.Contains(o.OfferId)).Select(o => Country(o, language)).ToListResponse();
        }

        public async Task<BaseListResponse<ScreeningCountryDTO>> GetCountries(ServiceLanguage language) =>
            (await Options(true)).Select(o => Country(o, language)).ToListResponse();

        public async Task<ChangeSupplementaryOfferingResponseDTO> SubscribeScreening(int? clientId, string screeningType, string msisdn) =>
            await Change(clientId, msisdn, await Option(false, screeningType), true);

        public async Task<ChangeSupplementaryOfferingResponseDTO> UnSubscribeScreening(int? clientId, string screeningType, string msisdn) =>
            await Change(clientId, msisdn, await Option(false, screeningType), false);

        public async Task<ChangeSupplementaryOfferingResponseDTO> BlockCountry(int? clientId, string countryOfferId, string msisdn) =>
            await Change(clientId, msisdn, await Option(true, countryOfferId), true);

        public async Task<ChangeSupplementaryOfferingResponseDTO> UnBlockCountry(int? clientId, string countryOfferId, string msisdn) =>
            await Change(clientId, msisdn, await Option(true, countryOfferId), false);

        public Task<bool> BlockNumber(CallScreenDetailsDto request) => ManageBlockedNumber(request);

        /// <summary>Blocks a number for good, or until BlockedUntil, which must then be ahead (General.InvalidData).</summary>
        public async Task<bool> ManageBlockedNumber(CallScreenDetailsDto request)
        {
            var blackList = request.BlackList;
            if (!blackList.IsBlockedPermanently && !(blackList.BlockedUntil > DateTime.UtcNow))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            var line = await _db.LineOf(request.clientId, request.msisdn);
            var blocked = blackList.BlockedNumber.ToSaudiNationalNumber();
            var row = await _db.CallScreenBlacklists.FirstOrDefaultAsync(b => b.Msisdn == line && b.BlockedNumber == blocked);
            if (row == null)
                _db.CallScreenBlacklists.Add(row = new CallScreenBlacklist { ClientId = request.clientId, Msisdn = line, BlockedNumber = blocked });
            (row.IsBlockedPermanently, row.BlockedUntil) = (blackList.IsBlockedPermanently, blackList.IsBlockedPermanently ? null : blackList.BlockedUntil);
            await _db.SaveChangesAsync();
            return true;
        }

        public async Task<bool> UnBlockNumber(string blockedNumber, string msisdn, int clientId)
        {
            var line = await _db.LineOf(clientId, msisdn);
            var blocked = blockedNumber.ToSaudiNationalNumber();
            if (await _db.CallScreenBlacklists.Where(b => b.Msisdn == line && b.BlockedNumber == blocked).ExecuteDeleteAsync() == 0)
                throw new KSAException(KSAExceptionCode.General.NotFound);
            return true;
        }
    }

    public class EsimInformationService : HuaweiServiceBase, IEsimInformationService
    {
        public EsimInformationService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        private Task<List<BssSim>> Sims(IEnumerable<string> msisdns) =>
            Bss<List<BssSim>>(HttpMethod.Get, "sims?msisdn=" + Uri.EscapeDataString(string.Join(",", msisdns)), "ArrayOfSim");

        public async Task<EsimInformationResponse> GetEsimInformation(string msisdn, int clientId)
        {
            var sim = (await Sims(new[] { await _db.LineOf(clientId, msisdn) })).FirstOrDefault() ?? throw new KSAException("Huawei.SimNotFound");
            return new EsimInformationResponse { Msisdn = sim.Msisdn, IccId = sim.IccId, Status = sim.Status, IsEsim = sim.SimType == nameof(BrireroSimType.ESim), ActivationCode = sim.ActivationCode };
        }

        /// <summary>The client's numbers (or the one asked for) whose SIM is an eSIM.</summary>
        public async Task<List<SimDTO>> GetAllEsimNumbers(string msisdn, int? clientId)
        {
            var numbers = new List<string> { await _db.LineOf(clientId, msisdn) };
            if (string.IsNullOrWhiteSpace(msisdn))
                numbers.AddRange(await _db.ClientLines.Where(l => l.ClientId == clientId && l.IsActive).Select(l => l.Msisdn).ToListAsync());
            return (await Sims(numbers.Distinct())).Where(s => s.SimType == nameof(BrireroSimType.ESim)).Select(s => new SimDTO { Msisdn = s.Msisdn, IccId = s.IccId }).ToList();
        }
    }

    public class LineTempSuspensionService : HuaweiServiceBase, ILineTempSuspensionService
    {
        public LineTempSuspensionService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task TempSuspenAndResumeLine(int clientId, LineTempSuspensionRequest request) =>
            await Bss<RetrieveOrderRspMsg>(HttpMethod.Put,
                $"subscribers/{Uri.EscapeDataString(await _db.LineOf(clientId, request.Msisdn))}/status?status={(request.Suspend ? "Suspended" : "Active")}");

        public async Task<LineSuspensionStatusDto> GetStatus(string msisdn)
        {
            var subscriber = await Subscriber(msisdn?.ToSaudiNationalNumber());
            return new LineSuspensionStatusDto { Msisdn = subscriber.Msisdn, Status = subscriber.Status, IsSuspended = subscriber.Status == "Suspended" };
        }
    }

    public class LineTerminationService : HuaweiServiceBase, ILineTerminationService
    {
        public LineTerminationService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        /// <summary>
        /// Terminates one of the client's lines in the billing system, with one of the reasons, and records it;
        /// a junior line is queued to leave its parent's package.
        /// </summary>
        public async Task CancelNumber(int clientId, LineTerminationRequest request, ServiceLanguage language)
        {
            var msisdn = await _db.LineOf(clientId, request.Msisdn);
            var reason = await _db.LineTerminationReasons.FindAsync(request.ReasonId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            await Bss<RetrieveOrderRspMsg>(HttpMethod.Delete, $"subscribers/{Uri.EscapeDataString(msisdn)}?reason={Uri.EscapeDataString(reason.NameEn)}");
            await _db.ClientLines.Where(l => l.ClientId == clientId && l.Msisdn == msisdn).ExecuteUpdateAsync(l => l.SetProperty(x => x.IsActive, false));
            var junior = await _db.JuniorPackageRequests.Where(r => r.JuniorMsisdn == msisdn && r.Operation == JuniorPackageOperation.Subscribe).OrderByDescending(r => r.Id).FirstOrDefaultAsync();
            if (junior != null)
                _db.JuniorPackageRequests.Add(new JuniorPackageRequest
                {
                    ParentMsisdn = junior.ParentMsisdn, JuniorMsisdn = msisdn, OfferingId = junior.OfferingId, Operation = JuniorPackageOperation.Unsubscribe, Status = QueueStatus.Pending, CreatedAt = DateTime.UtcNow
                });
            _db.LineTerminations.Add(new LineTermination { ClientId = clientId, Msisdn = msisdn, ReasonId = reason.Id, Comment = request.Comment, Date = DateTime.UtcNow });
            await _db.SaveChangesAsync();
        }
    }

    public class LineTerminationReasonService : ILineTerminationReasonService
    {
        private readonly TorroRexOperationsDB _db;

        public LineTerminationReasonService(TorroRexOperationsDB db)
        {
            _db = db;
        }

        public async Task<List<LineTerminationReasonDTO>> GetReasons(ServiceLanguage language) =>
            (await _db.LineTerminationReasons.AsNoTracking().OrderBy(r => r.Id).ToListAsync())
                .Select(r => new LineTerminationReasonDTO { Id = r.Id, Name = language.Localize(r.NameEn, r.NameAr) }).ToList();
    }

    public class ChangeCustomerProfileService : HuaweiServiceBase, IChangeCustomerProfileService
    {
        public ChangeCustomerProfileService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public Task<ChangeCustProfileRspMsg> ChangeCustomerInfo(CustomerInfo customerInfo) =>
            Bss<ChangeCustProfileRspMsg>(HttpMethod.Put, $"subscribers/{Uri.EscapeDataString(customerInfo.Msisdn.ToSaudiNationalNumber())}/customer",
                body: customerInfo.Adapt<BssCustomer>());
    }

    /// <summary>The Blue jobs: join pending junior lines to their parent's package in the billing system, or take them off it.</summary>
    public class BlueHuaweiService : HuaweiServiceBase, IBlueHuaweiService
    {
        private const int MaxRetries = 3;

        public BlueHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        private async Task Process(JuniorPackageOperation operation)
        {
            foreach (var request in await _db.JuniorPackageRequests.Where(r => r.Operation == operation && r.Status == QueueStatus.Pending).OrderBy(r => r.Id).ToListAsync())
            {
                var path = $"subscribers/{Uri.EscapeDataString(request.JuniorMsisdn)}/parent?offeringId={Uri.EscapeDataString(request.OfferingId)}";
                try
                {
                    if (operation == JuniorPackageOperation.Subscribe)
                        await Bss<RetrieveOrderRspMsg>(HttpMethod.Post, $"{path}&parent={Uri.EscapeDataString(request.ParentMsisdn)}");
                    else
                        await Bss<RetrieveOrderRspMsg>(HttpMethod.Delete, path);
                    request.Status = QueueStatus.Done;
                }
                catch (KSAException e)
                {
                    request.LastError = e.Code;
                    if (++request.Retries >= MaxRetries)
                        request.Status = QueueStatus.Failed;
                }
                await _db.SaveChangesAsync();
            }
        }

        public Task SubscribeToJunior() => Process(JuniorPackageOperation.Subscribe);

        /// <summary>A relation of a junior line to its parent in the billing system; the order's id is answered.</summary>
        private async Task<string> Relation(string parent, string junior, string kind, string value, bool add) =>
            (await Bss<RetrieveOrderRspMsg>(add ? HttpMethod.Post : HttpMethod.Delete, $"subscribers/{Uri.EscapeDataString(junior.ToSaudiNationalNumber())}/relations/{kind}"
                + $"?parent={Uri.EscapeDataString(parent.ToSaudiNationalNumber())}&value={Uri.EscapeDataString(value ?? "")}")).OrderId;

        public Task<string> AddOrModifySharedBenifits(string parentMsisdn, string jouniorMsisdn, string freeUnitOfferId, string freeUnitType, string measureUnit) =>
            Relation(parentMsisdn, jouniorMsisdn, "benefit", $"{freeUnitType}:{freeUnitOfferId}:{measureUnit}", true);

        public Task<string> DeleteSharedBenifits(string parentMsisdn, string jouniorMsisdn, string freeUnitType) => Relation(parentMsisdn, jouniorMsisdn, "benefit", freeUnitType, false);

        public Task<string> AddFNFNum(string parentMsisdn, string jouniorMsisdn, BlueGroupOperationType operationType) =>
            Relation(parentMsisdn, jouniorMsisdn, "fnf", null, operationType == BlueGroupOperationType.Add);

        public Task<string> ManagePaymentRelation(string parentMsisdn, string jouniorMsisdn, BluePaymentRelationOperationType actionType) =>
            Relation(parentMsisdn, jouniorMsisdn, "payment", null, actionType == BluePaymentRelationOperationType.Add);

        public Task UnSubscribeFromJunior() => Process(JuniorPackageOperation.Unsubscribe);
    }

    /// <summary>Opts a client's number in to the T2 ad service (the "T2" client).</summary>
    public class T2Service : IT2Service
    {
        private readonly TorroRexOperationsDB _db;
        private readonly HttpClient _t2;

        public T2Service(TorroRexOperationsDB db, IHttpClientFactory clients)
        {
            _db = db;
            _t2 = clients.CreateClient("T2");
        }

        public async Task<EnableAdsResponse> EnableAds(EnableAdsRequest request, int clientId) =>
            await _t2.Call<EnableAdsResponse>("T2", HttpMethod.Post, "ads", new { msisdn = await _db.LineOf(clientId, request.PhoneNumber) });
    }
}
