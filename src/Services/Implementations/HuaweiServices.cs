using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.MappingModels;
using TorroRex.Entities.API.Models.OrderSummaryModels;
using TorroRex.Entities.API.Models.SimUsageModels;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.OrderServices;
using TorroRex.Entities.Database.Models.SubscriberServices;
using TorroRex.Entities.Database.Models.XMLResponses.AccountServices;
using TorroRex.Entities.Database.Models.XMLResponses.OfferingDedicated;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    /// <summary>
    /// Calls the billing system (the "Huawei" client) in XML; a refusal becomes a KSAException whose
    /// code is "Huawei." and the billing system's code, shown with the third-party error text.
    /// </summary>
    public static class BssClient
    {
        public static async Task<T> Bss<T>(this HttpClient bss, HttpMethod method, string path, string root = null, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
            {
                var xml = new StringWriter();
                new XmlSerializer(body.GetType()).Serialize(xml, body);
                request.Content = new StringContent(xml.ToString(), Encoding.UTF8, "application/xml");
            }
            using var response = await bss.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                throw new KSAException("Huawei." + (text.StartsWith("<") ? Parse<BssError>(text, null).Code : "Unavailable"));
            return Parse<T>(text, root);
        }

        private static T Parse<T>(string xml, string root) =>
            (T)new XmlSerializer(typeof(T), root == null ? null : new XmlRootAttribute(root)).Deserialize(new StringReader(xml));

        public static Task<QuerySubAllInfoRspMsg> Subscriber(this HttpClient bss, string msisdn) =>
            bss.Bss<QuerySubAllInfoRspMsg>(HttpMethod.Get, "subscribers/" + Uri.EscapeDataString(msisdn?.ToSaudiNationalNumber() ?? ""));
    }

    /// <summary>
    /// Calls a partner system that speaks JSON; a refusal becomes a KSAException whose code is the
    /// partner's name (its source in the third-party error texts) and the partner's code.
    /// </summary>
    public static class PartnerClient
    {
        public static async Task<T> Call<T>(this HttpClient partner, string source, HttpMethod method, string path, object body = null, string bearer = null)
        {
            var request = new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) };
            if (bearer != null)
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", bearer);
            using var response = await partner.SendAsync(request);
            if (!response.IsSuccessStatusCode)
                throw new KSAException(source + "." + (response.Content.Headers.ContentType?.MediaType == "application/json"
                    ? (await response.Content.ReadFromJsonAsync<BssError>()).Code : "Unavailable"));
            return await response.Content.ReadFromJsonAsync<T>();
        }
    }

    public abstract class HuaweiServiceBase
    {
        protected readonly TorroRexOperationsDB _db;
        private readonly HttpClient _bss;

        protected HuaweiServiceBase(TorroRexOperationsDB db, IHttpClientFactory clients)
        {
            _db = db;
            _bss = clients.CreateClient("Huawei");
        }

        protected Task<T> Bss<T>(HttpMethod method, string path, string root = null, object body = null) => _bss.Bss<T>(method, path, root, body);

        protected Task<QuerySubAllInfoRspMsg> Subscriber(string msisdn) => _bss.Subscriber(msisdn);

        protected Task<List<BssOffering>> Offerings() => Bss<List<BssOffering>>(HttpMethod.Get, "offerings", "ArrayOfOffering");

        protected static PurchasedOfferingDTO Purchased(List<BssOffering> offerings, string offeringId, DateTime? effective)
        {
            var offering = offerings.FirstOrDefault(o => o.OfferingId == offeringId);
            return new PurchasedOfferingDTO { OfferingId = offeringId, Name = offering?.Name, Fee = offering?.Fee ?? 0, EffectiveDate = effective };
        }
    }

    public class AccountHuaweiService : HuaweiServiceBase, IAccountHuaweiService
    {
        public AccountHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        /// <summary>What the line has to spend: a prepaid balance, or what is left of a postpaid credit limit after unpaid bills.</summary>
        public async Task<Entities.API.Models.DeveloperToolModels.AccountDetailsDTO> QueryClientBalanceDetails(string msisdn)
        {
            var subscriber = await Subscriber(msisdn);
            return new Entities.API.Models.DeveloperToolModels.AccountDetailsDTO
            {
                Msisdn = subscriber.Msisdn, TotalAmount = subscriber.PaymentType == "Postpaid" ? subscriber.CreditLimit - subscriber.Bills.Where(b => !b.Paid).Sum(b => b.Amount) : subscriber.Balance
            };
        }

        public async Task<AccountBalanceAndFreeUnitDTO> QueryBalanceAndFreeUnit(string msisdn, ServiceLanguage language)
        {
            var subscriber = await Subscriber(msisdn);
            var catalog = await _db.FreeUnits.AsNoTracking().Include(f => f.MeasureUnit).ToListAsync();
            return new AccountBalanceAndFreeUnitDTO
            {
                Msisdn = subscriber.Msisdn,
                PaymentType = subscriber.PaymentType,
                Balance = subscriber.Balance,
                CreditLimit = subscriber.CreditLimit,
                FreeUnits = subscriber.FreeUnits.Select(f =>
                {
                    var known = catalog.FirstOrDefault(c => c.Code == f.Code);
                    return new FreeUnitBalanceDTO
                    {
                        Code = f.Code,
                        Name = known == null ? f.Code : language.Localize(known.NameEn, known.NameAr),
                        MeasureUnit = known?.MeasureUnit == null ? null : language.Localize(known.MeasureUnit.NameEn, known.MeasureUnit.NameAr),
                        Total = f.Total,
                        Used = f.Used,
                        Remaining = f.Total - f.Used,
                        ExpiryDate = f.ExpiryDate
                    };
                }).ToList()
            };
        }

        public async Task<List<PurchasedOfferingDTO>> QueryPurchasedSupplementaryOfferings(string msisdn, ServiceLanguage language, int? clientId) =>
            (await GetSubscriptionsList(msisdn, language, clientId)).Supplementary;

        public async Task<AllSubscriptions> GetSubscriptionsList(string msisdn, ServiceLanguage language, int? clientId)
        {
            var subscriber = await Subscriber(msisdn);
            var offerings = await Offerings();
            foreach (var offering in offerings)
                offering.Name = language.Localize(offering.Name, offering.NameAr);
            return new AllSubscriptions
            {
                Primary = Purchased(offerings, subscriber.PrimaryOfferingId, null),
                Supplementary = subscriber.Supplementary.Select(s => Purchased(offerings, s.OfferingId, s.EffectiveDate)).ToList()
            };
        }

        public async Task<QueryAcctInfoRspMsg> QueryAccountInformation(string msisdn)
        {
            var subscriber = await Subscriber(msisdn);
            return new QueryAcctInfoRspMsg
            {
                Msisdn = subscriber.Msisdn,
                AccountId = subscriber.AccountId,
                CustomerId = subscriber.CustomerId,
                PaymentType = subscriber.PaymentType,
                Balance = subscriber.Balance,
                CreditLimit = subscriber.CreditLimit,
                Status = subscriber.Status
            };
        }

        public async Task<decimal> queryBlueGigaCoin(QueryBalanceRequest request, ServiceLanguage language) =>
            (await Subscriber(request.PhoneNumber)).FreeUnits.Where(f => f.Code == "GIGA_COIN").Sum(f => f.Total - f.Used);
    }

    public class AccountsReceivablesHuaweiService : HuaweiServiceBase, IAccountsReceivablesHuaweiService
    {
        public AccountsReceivablesHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        private async Task Transfer(string msisdn, TransferBalanceRequest request, bool validateOnly)
        {
            if (!await _db.TransferDenominations.AnyAsync(t => t.Amount == request.Amount))
                throw new KSAException(KSAExceptionCode.General.InvalidData);
            await Bss<ChangeSubInfoRspMsg>(HttpMethod.Post, $"subscribers/{Uri.EscapeDataString(msisdn ?? "")}/transfers?to={Uri.EscapeDataString(request.ReceiverPhoneNumber.ToSaudiNationalNumber())}&amount={request.Amount}&validateOnly={validateOnly}");
        }

        public Task ValidateBalanceTransfer(string msisdn, TransferBalanceRequest request) => Transfer(msisdn, request, true);

        public async Task TransferBalance(TransferBalanceRequest request, int clientId) =>
            await Transfer((await _db.Clients.FindAsync(clientId))?.PhoneNumber, request, false);
    }

    public class BillingHuaweiService : HuaweiServiceBase, IBillingHuaweiService
    {
        private readonly ConfigurationSettings _config;

        public BillingHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients, ConfigurationSettings config) : base(db, clients)
        {
            _config = config;
        }

        private static BillDTO ToBill(BssBill bill) => new BillDTO { BillCycleId = bill.CycleId, From = bill.From, To = bill.To, DueDate = bill.DueDate, Amount = bill.Amount, Paid = bill.Paid };

        private async Task<BssBill> Bill(string msisdn, string cycleId) =>
            (await Subscriber(msisdn)).Bills.FirstOrDefault(b => b.CycleId == cycleId) ?? throw new KSAException(KSAExceptionCode.General.NotFound);

        public async Task<DueBalanceDTO> QueryDueBalance(UnbilledAmountRequest request)
        {
            var subscriber = await Subscriber(request.PhoneNumber);
            var unpaid = subscriber.Bills.Where(b => !b.Paid).ToList();
            var lastBilled = subscriber.Bills.Select(b => b.To).DefaultIfEmpty(DateTime.MinValue).Max();
            return new DueBalanceDTO
            {
                Msisdn = subscriber.Msisdn,
                PaymentType = request.PaymentType,
                DueAmount = unpaid.Sum(b => b.Amount),
                UnbilledAmount = request.PaymentType == PaymentType.Postpaid ? subscriber.Usage.Where(u => u.Start > lastBilled).Sum(u => u.Charge) : 0,
                DueDate = unpaid.Select(b => (DateTime?)b.DueDate).Min()
            };
        }

        public async Task<BillHistoryResponseDTO> QueryBillHistory(QueryInvoiceRequest request) =>
            new BillHistoryResponseDTO { Bills = (await Subscriber(request.PhoneNumber)).Bills.OrderByDescending(b => b.From).Select(ToBill).ToList() };

        public async Task<BillDetailsResponseDTO> QueryBillDetails(QueryCDRRequest request, ServiceLanguage language)
        {
            var bill = await Bill(request.PhoneNumber, request.BillCycleId);
            var summary = ToBill(bill);
            return new BillDetailsResponseDTO
            {
                BillCycleId = summary.BillCycleId, From = summary.From, To = summary.To, DueDate = summary.DueDate, Amount = summary.Amount, Paid = summary.Paid,
                Items = bill.Items.Select(i => new BillItemDTO { Description = i.Description, Amount = i.Amount }).ToList()
            };
        }

        /// <summary>The line's usage records in the period.</summary>
        public async Task<List<QueryCDRResponseDTO>> QueryCDR(SimUsageFilterRequest request) =>
            (await Subscriber(request.MSISDN)).Usage
                .Where(u => (request.StartTime == null || u.Start >= request.StartTime) && (request.EndTime == null || u.Start <= request.EndTime))
                .Select(u => new QueryCDRResponseDTO { Type = u.Type, Destination = u.Destination, Start = u.Start, Quantity = u.Quantity, Charge = u.Charge })
                .OrderBy(u => u.Start).ToList();

        public async Task<SimUsageResponse> GetSimUsage(SimUsageFilterRequest request, int clientId, int? primaryClientId)
        {
            request.MSISDN = await _db.LineOf(clientId, request.MSISDN);
            var records = await QueryCDR(request);
            return new SimUsageResponse { Msisdn = request.MSISDN, Records = records, TotalCharge = records.Sum(r => r.Charge) };
        }

        public async Task<BillFileResponse> QueryBillHistoryFile(BillFileRequest request)
        {
            var bill = await Bill(request.PhoneNumber, request.BillCycleId);
            var csv = new StringBuilder("Description,Amount\n");
            foreach (var item in bill.Items)
                csv.Append('"').Append(item.Description.Replace("\"", "\"\"")).Append("\",").Append(item.Amount).Append('\n');
            csv.Append("Total,").Append(bill.Amount).Append('\n');
            var fileName = $"bill-{request.PhoneNumber}-{bill.CycleId}.csv";
            Directory.CreateDirectory(_config.BillDirectory.Path);
            var content = Encoding.UTF8.GetBytes(csv.ToString());
            await File.WriteAllBytesAsync(Path.Combine(_config.BillDirectory.Path, fileName), content);
            return new BillFileResponse { FileName = fileName, Content = Convert.ToBase64String(content) };
        }
    }

    public class CustomerHuaweiService : HuaweiServiceBase, ICustomerHuaweiService
    {
        public CustomerHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task<CustomerInformationDTO> QueryCustomerInformation(string msisdn)
        {
            var subscriber = await Subscriber(msisdn);
            var customer = subscriber.Customer;
            return new CustomerInformationDTO
            {
                CustomerId = subscriber.CustomerId, FirstName = customer.FirstName, LastName = customer.LastName, IdType = customer.IdType,
                IdNumber = customer.IdNumber, Nationality = customer.Nationality, Email = customer.Email, Address = customer.Address
            };
        }
    }

    public class InventoryHuaweiService : HuaweiServiceBase, IInventoryHuaweiService
    {
        public InventoryHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task<QuerySIMStatusDTO> QuerySIMStatus(string iccid, int clientId, string puk)
        {
            var sim = await Bss<BssSim>(HttpMethod.Get, $"sims/{Uri.EscapeDataString(iccid)}" + (puk == null ? "" : "?puk=" + Uri.EscapeDataString(puk)));
            return new QuerySIMStatusDTO { IccId = sim.IccId, Status = sim.Status, Msisdn = sim.Msisdn, SimType = sim.SimType };
        }

        public async Task<QueryAvailableNumbersDTO> QueryAvailableNumbers(BrireroSimType simType, string pattern, NumberTiers tier, int count, int clientId)
        {
            var numbers = await Bss<List<BssNumber>>(HttpMethod.Get, $"numbers?tier={tier}&simType={simType}&count={count}&pattern={Uri.EscapeDataString(pattern ?? "")}", "ArrayOfNumber");
            var price = (await _db.NumberCategoryMappings.AsNoTracking().Where(m => m.Tier == tier).OrderBy(m => m.Price).FirstOrDefaultAsync())?.Price ?? 0;
            return new QueryAvailableNumbersDTO { Numbers = numbers.Select(n => new AvailableNumberDTO { Msisdn = n.Msisdn, Tier = tier, Price = price }).ToList() };
        }

        public async Task<NumberCategoryMobileResponseDTO> AvailableNumberTiers(int planId, ServiceLanguage language, int? clientId)
        {
            var mappings = await _db.NumberCategoryMappings.AsNoTracking().Where(m => m.PlanId == null || m.PlanId == planId).OrderBy(m => m.Tier).ToListAsync();
            return new NumberCategoryMobileResponseDTO
            {
                Tiers = mappings.Select(m => new NumberCategoryMobileDTO { Tier = m.Tier, Name = language.Localize(m.NameEn, m.NameAr) ?? m.Tier.GetDescriptionDTO().English, Price = m.Price }).ToList()
            };
        }

        public async Task<List<Entities.API.Models.DeveloperToolModels.UnpickMsisdnDTO>> UnpickMsisdnList(List<string> msisdns)
        {
            var results = new List<Entities.API.Models.DeveloperToolModels.UnpickMsisdnDTO>();
            foreach (var msisdn in msisdns)
            {
                string result;
                try
                {
                    result = (await Bss<BssNumber>(HttpMethod.Post, $"numbers/{Uri.EscapeDataString(msisdn.ToSaudiNationalNumber())}/unpick")).Status;
                }
                catch (KSAException e)
                {
                    result = e.Code;
                }
                results.Add(new Entities.API.Models.DeveloperToolModels.UnpickMsisdnDTO { Msisdn = msisdn, Result = result });
            }
            return results;
        }

        public async Task<QueryOperateMsisdnDTO> QueryOperateMsisdn(MsisdnOperationType operation, string msisdn, int clientId, BrireroSimType simType)
        {
            var number = await Bss<BssNumber>(HttpMethod.Post, $"numbers/{Uri.EscapeDataString(msisdn)}/{operation.ToString().ToLowerInvariant()}?by={clientId}");
            return new QueryOperateMsisdnDTO { Msisdn = number.Msisdn, Status = number.Status };
        }
    }

    public class RechargeHuaweiService : HuaweiServiceBase, IRechargeHuaweiService
    {
        public RechargeHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        private async Task<T> Recharge<T>(string msisdn, string query) where T : RechargeDTO, new()
        {
            var recharge = await Bss<BssRecharge>(HttpMethod.Post, $"subscribers/{Uri.EscapeDataString(msisdn ?? "")}/recharges?{query}");
            return new T { TransactionId = recharge.TransactionId, Msisdn = msisdn, Amount = recharge.Amount, Balance = recharge.Balance };
        }

        public Task<RechargeDTO> QueryRechargeByCash(RechargeModel model) => Recharge<RechargeDTO>(model.PhoneNumber, $"amount={model.Amount}");

        public Task<RechargeVoucherDTO> QueryRechargeByVoucher(RechargeVoucherModel model, int clientId) =>
            Recharge<RechargeVoucherDTO>(model.PhoneNumber, "voucher=" + Uri.EscapeDataString(model.VoucherPin));

        public async Task<IEnumerable<RechargeLogEntryDTO>> QueryRechargeLog(RechargeLogModel model) =>
            (await Subscriber(model.PhoneNumber)).Recharges
                .Where(r => (model.From == null || r.Date >= model.From) && (model.To == null || r.Date <= model.To))
                .OrderByDescending(r => r.Date)
                .Select(r => new RechargeLogEntryDTO { TransactionId = r.TransactionId, Date = r.Date, Amount = r.Amount, Channel = r.Channel }).ToList();
    }

    public class SubscriberHuaweiService : HuaweiServiceBase, ISubscriberHuaweiService
    {
        public SubscriberHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public Task<ChangeSubInfoRspMsg> ChangeSubscriberInformation(ChangeSubscriberInformation request)
        {
            var changes = new[] { ("language", request.Language), ("email", request.Email), ("address", request.Address) }
                .Where(c => !string.IsNullOrEmpty(c.Item2)).Select(c => c.Item1 + "=" + Uri.EscapeDataString(c.Item2));
            return Bss<ChangeSubInfoRspMsg>(HttpMethod.Put, $"subscribers/{Uri.EscapeDataString(request.PhoneNumber ?? "")}?{string.Join("&", changes)}");
        }

        public async Task<QueryEntityIdsRspMsg> QueryEntityIds(string msisdn)
        {
            var s = await Subscriber(msisdn);
            return new QueryEntityIdsRspMsg { Msisdn = s.Msisdn, SubscriberId = s.SubscriberId, CustomerId = s.CustomerId, AccountId = s.AccountId };
        }

        public async Task<QuerySubInfoRspMsg> QuerySubInfo(string msisdn)
        {
            var s = await Subscriber(msisdn);
            return new QuerySubInfoRspMsg
            {
                Msisdn = s.Msisdn, SubscriberId = s.SubscriberId, CustomerId = s.CustomerId, AccountId = s.AccountId, Status = s.Status,
                Language = s.Language, PaymentType = s.PaymentType, PrimaryOfferingId = s.PrimaryOfferingId, ActivationDate = s.ActivationDate
            };
        }

        public Task<QuerySubAllInfoRspMsg> QuerySubscriberAllInfo(QuerySubscriberAllInformationRequest request) => Subscriber(request.PhoneNumber);

        public Task<QueryMNPOrderRspMsg> QueryMNPOrder(string msisdn) => Bss<QueryMNPOrderRspMsg>(HttpMethod.Get, "mnp/" + Uri.EscapeDataString(msisdn ?? ""));
    }

    public class UtilityHuaweiService : HuaweiServiceBase, IUtilityHuaweiService
    {
        public UtilityHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public async Task<OrderSummaryResponse> OrderSummary(CalOneOffFeeRequest request, ServiceLanguage language, int? clientId)
        {
            var items = new[] { request.ItemToBeDeliveredUniqueId, request.VasPackageUniqueId, request.VasRechargeUniqueId, request.ChollaTopUpUniqueId, request.prepaidPlanUniqueId, request.contractPlanUniqueId, request.IsMNP ? "MNP" : null }
                .Where(i => !string.IsNullOrEmpty(i));
            var fees = await Bss<BssFeeSummary>(HttpMethod.Get, "fees?items=" + Uri.EscapeDataString(string.Join(",", items)));
            return new OrderSummaryResponse
            {
                Items = fees.Items.Select(f => new OrderSummaryItem { Id = f.Id, Name = f.Name, Fee = f.Amount }).ToList(),
                SubTotal = fees.SubTotal,
                Vat = fees.Vat,
                Total = fees.Total
            };
        }
    }

    public class HuaweiOrderService : HuaweiServiceBase, IHuaweiOrderService
    {
        public HuaweiOrderService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        public Task<RetrieveOrderRspMsg> RetrieveOrder(string orderId) => Bss<RetrieveOrderRspMsg>(HttpMethod.Get, "orders/" + Uri.EscapeDataString(orderId ?? ""));
    }

    public class OfferingHuaweiService : HuaweiServiceBase, IOfferingHuaweiService
    {
        public OfferingHuaweiService(TorroRexOperationsDB db, IHttpClientFactory clients) : base(db, clients)
        {
        }

        private static AvailableOfferingDTO Available(BssOffering o) => new AvailableOfferingDTO { OfferingId = o.OfferingId, Name = o.Name, Fee = o.Fee, PaymentType = o.PaymentType };

        public Task<QuerySubAllInfoRspMsg> QuerySubscriber(string msisdn) => Subscriber(msisdn);

        public async Task ChangeCreditLimit()
        {
            var month = DateTime.UtcNow.ToString("yyyyMM");
            var offerings = await Offerings();
            foreach (var line in await Bss<List<QuerySubAllInfoRspMsg>>(HttpMethod.Get, "subscribers?paymentType=Postpaid", "ArrayOfSubscriber"))
            {
                if (await _db.CreditLimitChanges.AnyAsync(c => c.Msisdn == line.Msisdn && c.Month == month))
                    continue;
                var limit = 2 * (offerings.FirstOrDefault(o => o.OfferingId == line.PrimaryOfferingId)?.Fee ?? 0);
                await Bss<ChangeSubInfoRspMsg>(HttpMethod.Put, $"subscribers/{Uri.EscapeDataString(line.Msisdn)}/creditLimit?amount={limit}");
                _db.CreditLimitChanges.Add(new CreditLimitChange { Msisdn = line.Msisdn, Month = month, CreditLimit = limit, ChangedAt = DateTime.UtcNow });
                await _db.SaveChangesAsync();
            }
        }

        public async Task<PurchasedOfferingDTO> QueryPurchasedPrimaryOffering(string msisdn) =>
            Purchased(await Offerings(), (await Subscriber(msisdn)).PrimaryOfferingId, null);

        public async Task<IEnumerable<AvailableOfferingDTO>> QueryAvailablePrimaryOfferings(string msisdn)
        {
            var subscriber = await Subscriber(msisdn);
            return (await Offerings()).Where(o => o.Type == "Primary" && o.PaymentType == subscriber.PaymentType && o.OfferingId != subscriber.PrimaryOfferingId).Select(Available).ToList();
        }

        public async Task<List<PurchasedOfferingDTO>> QueryPurchasedSupplementaryOfferings(string msisdn)
        {
            var offerings = await Offerings();
            return (await Subscriber(msisdn)).Supplementary.Select(s => Purchased(offerings, s.OfferingId, s.EffectiveDate)).ToList();
        }

        public async Task<IEnumerable<AvailableOfferingDTO>> QueryAvailableSupplementaryOfferings(string msisdn, string primaryOffer)
        {
            var subscriber = await Subscriber(msisdn);
            var primary = string.IsNullOrEmpty(primaryOffer) ? subscriber.PrimaryOfferingId : primaryOffer;
            return (await Offerings()).Where(o => o.Type == "Supplementary" && (o.CompatiblePrimary.Count == 0 || o.CompatiblePrimary.Contains(primary))
                && subscriber.Supplementary.All(s => s.OfferingId != o.OfferingId)).Select(Available).ToList();
        }

        public async Task<IEnumerable<SupplementaryOfferingDTO>> QueryAllSupplementaryOfferings() =>
            (await Offerings()).Where(o => o.Type == "Supplementary")
                .Select(o => new SupplementaryOfferingDTO { OfferingId = o.OfferingId, Name = o.Name, Fee = o.Fee, PaymentType = o.PaymentType, PackageId = o.PackageId }).ToList();

        public async Task<string> CancelSupplementaryOffering(CancelOffering cancelOffering, string mode) =>
            (await Bss<RetrieveOrderRspMsg>(HttpMethod.Delete, $"subscribers/{Uri.EscapeDataString(cancelOffering.PhoneNumber ?? "")}/supplementary/{Uri.EscapeDataString(cancelOffering.OfferingId)}?mode={mode}")).OrderId;

        public Task<RetrieveOrderRspMsg> ChangePrimaryOffering(string msisdn, string offeringId) =>
            Bss<RetrieveOrderRspMsg>(HttpMethod.Put, $"subscribers/{Uri.EscapeDataString(msisdn)}/primary?offeringId={Uri.EscapeDataString(offeringId)}");

        public Task<RetrieveOrderRspMsg> AddSupplementaryOffering(string msisdn, string offeringId) =>
            Bss<RetrieveOrderRspMsg>(HttpMethod.Post, $"subscribers/{Uri.EscapeDataString(msisdn)}/supplementary?offeringId={Uri.EscapeDataString(offeringId)}");

        public Task<RetrieveOrderRspMsg> ChangePaymentType(string msisdn, PaymentType paymentType, string offeringId) =>
            Bss<RetrieveOrderRspMsg>(HttpMethod.Put, $"subscribers/{Uri.EscapeDataString(msisdn)}/paymentType?paymentType={paymentType}&offeringId={Uri.EscapeDataString(offeringId)}");
    }
}
