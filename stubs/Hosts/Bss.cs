// Stand-in for the operator's billing and customer system (BSS), under /huawei on the stand-in
// host: subscribers with their customer, account, payment type, offerings, balance and free units,
// credit limit, usage, bills and recharges; SIM cards, numbers by tier, vouchers, one-off fees,
// orders, port-in orders and trouble tickets (PUT /huawei/offerings/{id}?fee= changes a fee). It starts from bss-data.json, keeps its state in memory and answers
// in XML; a refusal is an <Error> with a code. POST /huawei/subscribers, /vouchers, /sims, /numbers and /portable
// add lines, vouchers, SIM cards, numbers and numbers another operator holds, as the operator provisions them;
// a completed port-in makes its number one to activate.
using System.Xml.Serialization;

namespace TorroRex.Stubs.Hosts
{
    public class Customer
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IdType { get; set; }
        public string IdNumber { get; set; }
        public string Nationality { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
    }

    public class PurchasedOffering
    {
        public string OfferingId { get; set; }
        public DateTime EffectiveDate { get; set; }
    }

    public class FreeUnit
    {
        public string Code { get; set; }
        public decimal Total { get; set; }
        public decimal Used { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    public class UsageRecord
    {
        public string Type { get; set; }
        public string Destination { get; set; }
        public DateTime Start { get; set; }
        public decimal Quantity { get; set; }
        public decimal Charge { get; set; }
    }

    public class BillItem
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }

    public class Bill
    {
        public string CycleId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Amount { get; set; }
        public bool Paid { get; set; }
        public List<BillItem> Items { get; set; } = new();
    }

    public class Recharge
    {
        public string TransactionId { get; set; }
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
        public string Channel { get; set; }
        public decimal Balance { get; set; }
    }

    public class Subscriber
    {
        public string Msisdn { get; set; }
        public string SubscriberId { get; set; }
        public string CustomerId { get; set; }
        public string AccountId { get; set; }
        public string Status { get; set; } = "Active";
        public string Language { get; set; } = "English";
        public string PaymentType { get; set; } = "Prepaid";
        public string PrimaryOfferingId { get; set; }
        public DateTime ActivationDate { get; set; }
        public decimal Balance { get; set; }
        public decimal CreditLimit { get; set; }
        /// <summary>For a junior line: the parent line whose package it shares.</summary>
        public string ParentMsisdn { get; set; }
        /// <summary>A junior line's relations to its parent: kind|parent|value (benefit, fnf, payment).</summary>
        public List<string> Relations { get; set; } = new();
        public Customer Customer { get; set; } = new();
        public List<PurchasedOffering> Supplementary { get; set; } = new();
        public List<FreeUnit> FreeUnits { get; set; } = new();
        public List<UsageRecord> Usage { get; set; } = new();
        public List<Bill> Bills { get; set; } = new();
        public List<Recharge> Recharges { get; set; } = new();
    }

    public class Offering
    {
        public string OfferingId { get; set; }
        public string Name { get; set; }
        public string NameAr { get; set; }
        public string Type { get; set; }
        public string PaymentType { get; set; }
        public decimal Fee { get; set; }
        public string PackageId { get; set; }
        /// <summary>For an add-on: the primary offerings it goes with (all when empty).</summary>
        public List<string> CompatiblePrimary { get; set; } = new();
        public List<FreeUnit> FreeUnits { get; set; } = new();
    }

    public class Sim
    {
        public string IccId { get; set; }
        public string Puk { get; set; }
        public string Status { get; set; }
        public string Msisdn { get; set; }
        public string SimType { get; set; }
        /// <summary>For an eSIM: the code a phone downloads its profile with.</summary>
        public string ActivationCode { get; set; }
    }

    public class Number
    {
        public string Msisdn { get; set; }
        public string Tier { get; set; }
        public string SimType { get; set; }
        public string Status { get; set; } = "Available";
        public string PickedBy { get; set; }
    }

    public class Voucher
    {
        public string Pin { get; set; }
        public decimal Amount { get; set; }
        public bool Used { get; set; }
    }

    public class Fee
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }

    public class Order
    {
        public string OrderId { get; set; }
        public string Msisdn { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public string Details { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class MnpOrder
    {
        public string OrderId { get; set; }
        public string Msisdn { get; set; }
        public string DonorOperator { get; set; }
        public string Status { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class Ticket
    {
        public string SerialNumber { get; set; }
        public string Msisdn { get; set; }
        public string Description { get; set; }
        public string CaseType { get; set; }
        public string CaseSubType { get; set; }
        public string CaseSubSubType { get; set; }
        public string CorporateName { get; set; }
        public string Status { get; set; } = "Open";
        public int Priority { get; set; } = 2;
        public string Type { get; set; } = "HUAWEI";
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>A number at another operator that may port in, with its owner's id.</summary>
    public class PortableNumber
    {
        public string Msisdn { get; set; }
        public string DonorOperator { get; set; }
        public string IdNumber { get; set; }
    }

    public class Activation
    {
        public string Kind { get; set; }
        public string Msisdn { get; set; }
        public string ParentMsisdn { get; set; }
        public string IccId { get; set; }
        public string IdNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class FeeSummary
    {
        public List<Fee> Items { get; set; } = new();
        public decimal SubTotal { get; set; }
        public decimal Vat { get; set; }
        public decimal Total { get; set; }
    }

    public class Result
    {
        public string ResultCode { get; set; } = "0";
        public string ResultDesc { get; set; } = "Success";
    }

    public class Error
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class BssData
    {
        public List<Subscriber> Subscribers { get; set; } = new();
        public List<Offering> Offerings { get; set; } = new();
        public List<Sim> Sims { get; set; } = new();
        public List<Number> Numbers { get; set; } = new();
        public List<Voucher> Vouchers { get; set; } = new();
        public List<Fee> Fees { get; set; } = new();
        public List<Order> Orders { get; set; } = new();
        public List<MnpOrder> MnpOrders { get; set; } = new();
        public List<Ticket> Tickets { get; set; } = new();
        public List<PortableNumber> Portable { get; set; } = new();
    }

    public static class Bss
    {
        private const decimal VatRate = 0.15m;

        private static IResult Xml<T>(T value, int status = 200)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            return Results.Text(writer.ToString(), "application/xml", System.Text.Encoding.UTF8, status);
        }

        private static IResult Refuse(string code, string message) => Xml(new Error { Code = code, Message = message }, 400);

        private static async Task<T> Read<T>(HttpRequest request) =>
            (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(await new StreamReader(request.Body).ReadToEndAsync()));

        public static void MapBss(this WebApplication app, BssData data)
        {
            var gate = new SemaphoreSlim(1);
            var bss = app.MapGroup("/huawei").AddEndpointFilter(async (context, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    return await next(context);
                }
                finally
                {
                    gate.Release();
                }
            });
            Subscriber Find(string msisdn) => data.Subscribers.FirstOrDefault(s => s.Msisdn == msisdn);
            Offering OfferingOf(string id) => data.Offerings.FirstOrDefault(o => o.OfferingId == id);
            Order NewOrder(string msisdn, string type, string details)
            {
                var order = new Order { OrderId = "ORD" + (1000 + data.Orders.Count), Msisdn = msisdn, Type = type, Status = "Completed", Details = details, CreatedAt = DateTime.UtcNow };
                data.Orders.Add(order);
                return order;
            }
            Recharge Credit(Subscriber s, decimal amount, string channel)
            {
                s.Balance += amount;
                var recharge = new Recharge { TransactionId = "TX" + Guid.NewGuid().ToString("N")[..10], Date = DateTime.UtcNow, Amount = amount, Channel = channel, Balance = s.Balance };
                s.Recharges.Add(recharge);
                return recharge;
            }
            IResult Subscribed(string msisdn, Func<Subscriber, IResult> action) =>
                Find(msisdn) is { } s ? action(s) : Refuse("SubscriberNotFound", $"No subscriber {msisdn}");

            bss.MapGet("/subscribers/{msisdn}", (string msisdn) => Subscribed(msisdn, s => Xml(s)));
            bss.MapGet("/subscribers", (string paymentType) => Xml(data.Subscribers.Where(s => paymentType == null || s.PaymentType == paymentType).ToList()));
            bss.MapPost("/subscribers", async (HttpRequest request) =>
            {
                var subscriber = await Read<Subscriber>(request);
                data.Subscribers.RemoveAll(s => s.Msisdn == subscriber.Msisdn);
                data.Subscribers.Add(subscriber);
                return Xml(new Result());
            });
            bss.MapPut("/subscribers/{msisdn}", (string msisdn, string language, string email, string address) => Subscribed(msisdn, s =>
            {
                s.Language = language ?? s.Language;
                s.Customer.Email = email ?? s.Customer.Email;
                s.Customer.Address = address ?? s.Customer.Address;
                return Xml(new Result());
            }));
            bss.MapPost("/subscribers/{msisdn}/transfers", (string msisdn, string to, decimal amount, bool validateOnly) => Subscribed(msisdn, s =>
            {
                var receiver = Find(to);
                if (receiver == null || receiver.Msisdn == s.Msisdn)
                    return Refuse("InvalidReceiver", $"Can't transfer to {to}");
                if (s.PaymentType != "Prepaid" || receiver.PaymentType != "Prepaid")
                    return Refuse("NotPrepaid", "Only prepaid lines transfer balance");
                if (amount <= 0 || s.Balance < amount)
                    return Refuse("InsufficientBalance", $"Balance {s.Balance} is less than {amount}");
                if (!validateOnly)
                {
                    Credit(s, -amount, "TransferOut");
                    Credit(receiver, amount, "TransferIn");
                }
                return Xml(new Result());
            }));
            bss.MapPost("/subscribers/{msisdn}/recharges", (string msisdn, decimal? amount, string voucher) => Subscribed(msisdn, s =>
            {
                if (voucher == null)
                    return amount > 0 ? Xml(Credit(s, amount.Value, "Cash")) : Refuse("InvalidAmount", "The amount must be positive");
                var v = data.Vouchers.FirstOrDefault(x => x.Pin == voucher);
                if (v == null)
                    return Refuse("VoucherNotFound", "No such voucher");
                if (v.Used)
                    return Refuse("VoucherUsed", "The voucher was used already");
                v.Used = true;
                return Xml(Credit(s, v.Amount, "Voucher"));
            }));
            bss.MapPost("/vouchers", (string pin, decimal amount) =>
            {
                data.Vouchers.Add(new Voucher { Pin = pin, Amount = amount });
                return Xml(new Result());
            });
            bss.MapPut("/subscribers/{msisdn}/primary", (string msisdn, string offeringId) => Subscribed(msisdn, s =>
            {
                var offering = OfferingOf(offeringId);
                if (offering?.Type != "Primary")
                    return Refuse("OfferingNotFound", $"No primary offering {offeringId}");
                if (offering.PaymentType != s.PaymentType)
                    return Refuse("PaymentTypeMismatch", $"{offeringId} is for {offering.PaymentType} lines");
                s.PrimaryOfferingId = offeringId;
                s.FreeUnits = offering.FreeUnits.Select(f => new FreeUnit { Code = f.Code, Total = f.Total, ExpiryDate = DateTime.UtcNow.AddDays(30) }).ToList();
                return Xml(NewOrder(msisdn, "ChangePrimaryOffering", offeringId));
            }));
            bss.MapPost("/subscribers/{msisdn}/supplementary", (string msisdn, string offeringId, bool? free) => Subscribed(msisdn, s =>
            {
                var offering = OfferingOf(offeringId);
                if (offering?.Type != "Supplementary")
                    return Refuse("OfferingNotFound", $"No supplementary offering {offeringId}");
                if (s.Supplementary.Any(o => o.OfferingId == offeringId))
                    return Refuse("AlreadySubscribed", $"{msisdn} has {offeringId}");
                var fee = free == true ? 0 : offering.Fee;
                if (s.PaymentType == "Prepaid" && s.Balance < fee)
                    return Refuse("InsufficientBalance", $"Balance {s.Balance} is less than {fee}");
                if (s.PaymentType == "Prepaid")
                    s.Balance -= fee;
                s.Supplementary.Add(new PurchasedOffering { OfferingId = offeringId, EffectiveDate = DateTime.UtcNow });
                s.FreeUnits.AddRange(offering.FreeUnits.Select(f => new FreeUnit { Code = f.Code, Total = f.Total, ExpiryDate = DateTime.UtcNow.AddDays(30) }));
                return Xml(NewOrder(msisdn, "AddSupplementaryOffering", offeringId));
            }));
            bss.MapDelete("/subscribers/{msisdn}/supplementary/{offeringId}", (string msisdn, string offeringId, string mode) => Subscribed(msisdn, s =>
                s.Supplementary.RemoveAll(o => o.OfferingId == offeringId) == 0
                    ? Refuse("NotSubscribed", $"{msisdn} has no {offeringId}")
                    : Xml(NewOrder(msisdn, "CancelSupplementaryOffering", $"{offeringId} mode {mode}"))));
            bss.MapPut("/subscribers/{msisdn}/paymentType", (string msisdn, string paymentType, string offeringId) => Subscribed(msisdn, s =>
            {
                var offering = OfferingOf(offeringId);
                if (offering?.Type != "Primary" || offering.PaymentType != paymentType)
                    return Refuse("OfferingNotFound", $"No {paymentType} primary offering {offeringId}");
                if (s.PaymentType == paymentType)
                    return Refuse("SamePaymentType", $"{msisdn} is {paymentType} already");
                if (s.Bills.Any(b => !b.Paid))
                    return Refuse("UnpaidBills", $"{msisdn} has unpaid bills");
                s.PaymentType = paymentType;
                s.PrimaryOfferingId = offeringId;
                return Xml(NewOrder(msisdn, "ChangePaymentType", $"{paymentType} {offeringId}"));
            }));
            bss.MapPut("/subscribers/{msisdn}/creditLimit", (string msisdn, decimal amount) => Subscribed(msisdn, s =>
            {
                if (s.PaymentType != "Postpaid")
                    return Refuse("NotPostpaid", "Only postpaid lines have a credit limit");
                s.CreditLimit = amount;
                return Xml(new Result());
            }));
            bss.MapPut("/subscribers/{msisdn}/status", (string msisdn, string status) => Subscribed(msisdn, s =>
            {
                if (status != "Suspended" && status != "Active" || s.Status != (status == "Active" ? "Suspended" : "Active"))
                    return Refuse("InvalidStatus", $"{msisdn} is {s.Status}");
                s.Status = status;
                return Xml(NewOrder(msisdn, status == "Active" ? "Resume" : "Suspend", status));
            }));
            bss.MapDelete("/subscribers/{msisdn}", (string msisdn, string reason) => Subscribed(msisdn, s =>
            {
                if (s.Status == "Terminated")
                    return Refuse("InvalidStatus", $"{msisdn} is terminated already");
                s.Status = "Terminated";
                return Xml(NewOrder(msisdn, "Terminate", reason));
            }));
            bss.MapPut("/subscribers/{msisdn}/customer", async (string msisdn, HttpRequest request) =>
            {
                var changes = await Read<Customer>(request);
                return Subscribed(msisdn, s =>
                {
                    foreach (var property in typeof(Customer).GetProperties().Where(p => p.GetValue(changes) != null))
                        property.SetValue(s.Customer, property.GetValue(changes));
                    return Xml(new Result());
                });
            });
            bss.MapPost("/subscribers/{msisdn}/freeUnits/transfers", (string msisdn, string to, string code, decimal amount) => Subscribed(msisdn, s =>
            {
                var receiver = Find(to);
                if (receiver == null || receiver.Msisdn == s.Msisdn || receiver.Status != "Active")
                    return Refuse("InvalidReceiver", $"Can't share with {to}");
                var units = s.FreeUnits.Where(f => f.Code == code && f.ExpiryDate > DateTime.UtcNow).ToList();
                if (amount <= 0 || units.Sum(f => f.Total - f.Used) < amount)
                    return Refuse("InsufficientFreeUnits", $"{msisdn} has less than {amount} {code}");
                var left = amount;
                foreach (var unit in units)
                {
                    var taken = Math.Min(left, unit.Total - unit.Used);
                    unit.Used += taken;
                    left -= taken;
                }
                receiver.FreeUnits.Add(new FreeUnit { Code = code, Total = amount, ExpiryDate = units.Max(f => f.ExpiryDate) });
                return Xml(new Result());
            }));
            bss.MapPost("/subscribers/{msisdn}/freeUnits/{code}/consume", (string msisdn, string code, decimal amount) => Subscribed(msisdn, s =>
            {
                var units = s.FreeUnits.Where(f => f.Code == code && f.ExpiryDate > DateTime.UtcNow).ToList();
                if (amount <= 0 || units.Sum(f => f.Total - f.Used) < amount)
                    return Refuse("InsufficientFreeUnits", $"{msisdn} has less than {amount} {code}");
                foreach (var unit in units)
                {
                    var taken = Math.Min(amount, unit.Total - unit.Used);
                    (unit.Used, amount) = (unit.Used + taken, amount - taken);
                }
                return Xml(new Result { ResultDesc = units.Sum(f => f.Total - f.Used).ToString(System.Globalization.CultureInfo.InvariantCulture) });
            }));
            bss.MapPost("/subscribers/{msisdn}/relations/{kind}", (string msisdn, string kind, string parent, string value) => Subscribed(msisdn, s =>
            {
                if (Find(parent) == null || parent == msisdn)
                    return Refuse("SubscriberNotFound", $"No parent line {parent}");
                s.Relations.RemoveAll(r => r.StartsWith($"{kind}|{parent}|") && r.Split('|')[2].Split(':')[0] == (value ?? "").Split(':')[0]);
                s.Relations.Add($"{kind}|{parent}|{value}");
                return Xml(NewOrder(msisdn, "Add relation " + kind, parent));
            }));
            bss.MapDelete("/subscribers/{msisdn}/relations/{kind}", (string msisdn, string kind, string parent, string value) => Subscribed(msisdn, s =>
                s.Relations.RemoveAll(r => r.StartsWith($"{kind}|{parent}|") && r.Split('|')[2].StartsWith(value ?? "")) == 0
                    ? Refuse("NotSubscribed", $"{msisdn} has no {kind} relation to {parent}")
                    : Xml(NewOrder(msisdn, "Remove relation " + kind, parent))));
            bss.MapPost("/subscribers/{msisdn}/parent", (string msisdn, string parent, string offeringId) => Subscribed(msisdn, s =>
            {
                if (Find(parent) == null || parent == msisdn)
                    return Refuse("SubscriberNotFound", $"No parent line {parent}");
                if (OfferingOf(offeringId)?.Type != "Supplementary")
                    return Refuse("OfferingNotFound", $"No supplementary offering {offeringId}");
                s.ParentMsisdn = parent;
                if (s.Supplementary.All(o => o.OfferingId != offeringId))
                    s.Supplementary.Add(new PurchasedOffering { OfferingId = offeringId, EffectiveDate = DateTime.UtcNow });
                return Xml(NewOrder(msisdn, "SubscribeJunior", $"{parent} {offeringId}"));
            }));
            bss.MapDelete("/subscribers/{msisdn}/parent", (string msisdn, string offeringId) => Subscribed(msisdn, s =>
            {
                if (s.ParentMsisdn == null)
                    return Refuse("NotSubscribed", $"{msisdn} is not a junior line");
                s.ParentMsisdn = null;
                s.Supplementary.RemoveAll(o => o.OfferingId == offeringId);
                return Xml(NewOrder(msisdn, "UnsubscribeJunior", offeringId));
            }));
            bss.MapPost("/tickets", async (HttpRequest request) =>
            {
                var ticket = await Read<Ticket>(request);
                if (Find(ticket.Msisdn) == null)
                    return Refuse("SubscriberNotFound", $"No subscriber {ticket.Msisdn}");
                (ticket.SerialNumber, ticket.Status, ticket.Type, ticket.CreatedAt) = ("TT" + (100001 + data.Tickets.Count), "Open", "HUAWEI", DateTime.UtcNow);
                data.Tickets.Add(ticket);
                return Xml(ticket);
            });
            bss.MapGet("/tickets", (string msisdn) => Xml(data.Tickets.Where(t => t.Msisdn == msisdn).ToList()));
            bss.MapGet("/tickets/{serialNumber}", (string serialNumber) =>
                data.Tickets.FirstOrDefault(t => t.SerialNumber == serialNumber) is { } ticket ? Xml(ticket) : Refuse("TicketNotFound", $"No ticket {serialNumber}"));
            bss.MapGet("/offerings", () => Xml(data.Offerings));
            bss.MapPut("/offerings/{offeringId}", (string offeringId, decimal fee) =>
            {
                var offering = OfferingOf(offeringId);
                if (offering == null)
                    return Refuse("OfferingNotFound", $"No offering {offeringId}");
                offering.Fee = fee;
                return Xml(new Result());
            });
            bss.MapGet("/sims/{iccid}", (string iccid, string puk) =>
            {
                var sim = data.Sims.FirstOrDefault(x => x.IccId == iccid);
                if (sim == null)
                    return Refuse("SimNotFound", $"No SIM card {iccid}");
                return puk != null && puk != sim.Puk ? Refuse("InvalidPuk", "The PUK does not match the SIM card") : Xml(sim);
            });
            bss.MapPost("/activations", async (HttpRequest request) =>
            {
                var a = await Read<Activation>(request);
                var sim = data.Sims.FirstOrDefault(x => x.IccId == a.IccId);
                if (sim == null)
                    return Refuse("SimNotFound", $"No SIM card {a.IccId}");
                if (sim.Status != "Available")
                    return Refuse("SimInUse", $"SIM card {a.IccId} is {sim.Status}");
                if (a.Kind == "Replacement")
                {
                    if (Find(a.Msisdn) == null)
                        return Refuse("SubscriberNotFound", $"No subscriber {a.Msisdn}");
                    data.Sims.Where(x => x.Msisdn == a.Msisdn && x.Status == "Active").ToList().ForEach(x => x.Status = "Replaced");
                }
                else
                {
                    var parent = Find(a.ParentMsisdn);
                    if (a.Kind != "New" && parent == null)
                        return Refuse("SubscriberNotFound", $"No subscriber {a.ParentMsisdn}");
                    var number = a.Kind == "New" ? data.Numbers.FirstOrDefault(n => n.Msisdn == a.Msisdn) : data.Numbers.FirstOrDefault(n => n.Status == "Available" && n.Tier == "Free");
                    if (number == null || number.Status == "Active" || Find(number.Msisdn) != null)
                        return Refuse("NumberNotAvailable", $"{a.Msisdn} is not available");
                    number.Status = "Active";
                    a.Msisdn = number.Msisdn;
                    data.Subscribers.Add(new Subscriber
                    {
                        Msisdn = a.Msisdn, SubscriberId = "S" + a.Msisdn, CustomerId = parent?.CustomerId ?? "C" + a.Msisdn, AccountId = parent?.AccountId ?? "A" + a.Msisdn,
                        PaymentType = parent?.PaymentType ?? "Prepaid", PrimaryOfferingId = parent?.PrimaryOfferingId ?? "PRE_BASIC", ActivationDate = DateTime.UtcNow,
                        Customer = a.Kind == "New" ? new Customer { FirstName = a.FirstName, LastName = a.LastName, IdNumber = a.IdNumber } : parent.Customer
                    });
                }
                (sim.Status, sim.Msisdn) = ("Active", a.Msisdn);
                return Xml(NewOrder(a.Msisdn, "Activate" + a.Kind, a.IccId));
            });
            bss.MapGet("/sims", (string msisdn) => Xml(data.Sims.Where(x => x.Msisdn != null && msisdn.Split(',').Contains(x.Msisdn)).ToList()));
            bss.MapPost("/sims", async (HttpRequest request) =>
            {
                data.Sims.Add(await Read<Sim>(request));
                return Xml(new Result());
            });
            bss.MapGet("/numbers", (string tier, string pattern, int? count, string simType) => Xml(data.Numbers
                .Where(n => n.Status == "Available" && (tier == null || n.Tier == tier) && (string.IsNullOrEmpty(pattern) || n.Msisdn.Contains(pattern))
                    && (simType == null || simType == "Unknown" || n.SimType == simType))
                .Take(count ?? 20).ToList()));
            bss.MapPost("/numbers", async (HttpRequest request) =>
            {
                data.Numbers.Add(await Read<Number>(request));
                return Xml(new Result());
            });
            bss.MapGet("/numbers/{msisdn}", (string msisdn) => data.Numbers.FirstOrDefault(n => n.Msisdn == msisdn) is { } number ? Xml(number) : Refuse("NumberNotFound", $"No number {msisdn}"));
            bss.MapPost("/numbers/{msisdn}/{operation}", (string msisdn, string operation, string by) =>
            {
                var number = data.Numbers.FirstOrDefault(n => n.Msisdn == msisdn);
                if (number == null)
                    return Refuse("NumberNotFound", $"No number {msisdn}");
                if (operation == "pick")
                {
                    if (number.Status != "Available")
                        return Refuse("NumberNotAvailable", $"{msisdn} is not available");
                    (number.Status, number.PickedBy) = ("Picked", by);
                }
                else
                {
                    if (number.Status != "Picked" || by != null && number.PickedBy != by)
                        return Refuse("NumberNotPicked", $"{msisdn} is not picked by {by}");
                    (number.Status, number.PickedBy) = ("Available", null);
                }
                return Xml(number);
            });
            bss.MapGet("/fees", (string items) =>
            {
                var summary = new FeeSummary { Items = (items ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => data.Fees.FirstOrDefault(f => f.Id == id)).Where(f => f != null).ToList() };
                summary.SubTotal = summary.Items.Sum(f => f.Amount);
                summary.Vat = Math.Round(summary.SubTotal * VatRate, 2);
                summary.Total = summary.SubTotal + summary.Vat;
                return Xml(summary);
            });
            bss.MapGet("/orders/{orderId}", (string orderId) => data.Orders.FirstOrDefault(o => o.OrderId == orderId) is { } order ? Xml(order) : Refuse("OrderNotFound", $"No order {orderId}"));
            IResult Portable(string msisdn, string idNumber, Func<PortableNumber, IResult> action)
            {
                var number = data.Portable.FirstOrDefault(p => p.Msisdn == msisdn);
                if (number == null || Find(msisdn) != null)
                    return Refuse("NotPortable", $"{msisdn} can't port in");
                return number.IdNumber != idNumber ? Refuse("IdMismatch", $"{msisdn} belongs to another id") : action(number);
            }
            bss.MapPost("/portable", async (HttpRequest request) =>
            {
                data.Portable.Add(await Read<PortableNumber>(request));
                return Xml(new Result());
            });
            bss.MapGet("/mnp/eligibility", (string msisdn, string idNumber) => Portable(msisdn, idNumber, _ => Xml(new Result())));
            bss.MapPost("/mnp", (string msisdn, string idNumber) => Portable(msisdn, idNumber, number =>
            {
                var order = new MnpOrder { OrderId = "MNP" + (1001 + data.MnpOrders.Count), Msisdn = msisdn, DonorOperator = number.DonorOperator, Status = "InProgress", CreatedAt = DateTime.UtcNow };
                data.MnpOrders.Add(order);
                return Xml(order);
            }));
            bss.MapPut("/mnp/{orderId}", (string orderId, string status) =>
            {
                var order = data.MnpOrders.FirstOrDefault(o => o.OrderId == orderId);
                if (order == null)
                    return Refuse("OrderNotFound", $"No port-in order {orderId}");
                order.Status = status;
                if (status == "Completed" && data.Numbers.All(n => n.Msisdn != order.Msisdn))
                    data.Numbers.Add(new Number { Msisdn = order.Msisdn, Status = "Ported" });
                return Xml(order);
            });
            bss.MapGet("/mnp/{msisdn}", (string msisdn) => data.MnpOrders.LastOrDefault(o => o.Msisdn == msisdn) is { } order ? Xml(order) : Refuse("OrderNotFound", $"No port-in order for {msisdn}"));
        }
    }
}
