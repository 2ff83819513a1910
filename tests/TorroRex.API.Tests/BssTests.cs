using System.Net.Http.Json;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Tests
{
    /// <summary>BSS: the app's lines in the billing system (the stand-in provisions each test's own subscribers).</summary>
    [Collection("Api")]
    public class BssTests
    {
        private readonly ApiFixture _api;

        public BssTests(ApiFixture api)
        {
            _api = api;
        }

        private static async Task<decimal> Balance(HttpClient app, string msisdn = "") =>
            (await app.GetAsync($"api/mobile/v1/huawei/account/queryBalanceAndFreeUnit?phoneNumber={msisdn}").Json()).GetProperty("balance").GetDecimal();

        [Fact]
        public async Task A_client_reads_the_balance_and_subscriptions_of_its_own_numbers_only()
        {
            var units = "<Supplementary><PurchasedOffering><OfferingId>ADD_SOCIAL</OfferingId></PurchasedOffering></Supplementary><FreeUnits>"
                + "<FreeUnit><Code>DATA</Code><Total>1024</Total><Used>24</Used><ExpiryDate>2030-01-01T00:00:00</ExpiryDate></FreeUnit>"
                + "<FreeUnit><Code>GIGA_COIN</Code><Total>40</Total><Used>15</Used><ExpiryDate>2030-01-01T00:00:00</ExpiryDate></FreeUnit></FreeUnits>";
            var (client, app) = await _api.Subscriber("Arabic", more: units);

            var balance = await app.GetAsync("api/mobile/v1/huawei/account/queryBalanceAndFreeUnit").Json();
            var data = balance.GetProperty("freeUnits").EnumerateArray().First();
            Assert.Equal((100m, "البيانات", "ميجابايت", 1000m), (balance.GetProperty("balance").GetDecimal(), data.Str("name"), data.Str("measureUnit"), data.GetProperty("remaining").GetDecimal()));
            Assert.Equal(25m, await (await app.PostAsJsonAsync("api/mobile/v1/huawei/account/queryBlueGigaCoin", new { })).Content.ReadFromJsonAsync<decimal>());
            Assert.Equal("ADD_SOCIAL", (await app.GetAsync("api/mobile/v1/huawei/account/queryPurchasedSupplementaryOfferings").Json()).EnumerateArray().Single().Str("offeringId"));
            var subscriptions = await app.GetAsync("api/mobile/v1/huawei/account/getSubscriptionsList").Json();
            Assert.Equal("الأساسية", subscriptions.GetProperty("primary").Str("name"));
            Assert.Equal("A" + client.PhoneNumber, (await app.GetAsync($"api/mobile/v1/huawei/account/QueryAccountInfo?phoneNumber=0{client.PhoneNumber}").Json()).Str("accountId"));

            var (other, _) = await _api.Subscriber();
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo", await app.GetAsync($"api/mobile/v1/huawei/account/queryBalanceAndFreeUnit?phoneNumber={other.PhoneNumber}").Refused());
            _api.Db(db => db.ClientLines.Add(new ClientLine { ClientId = client.Id, Msisdn = other.PhoneNumber, Type = LineType.Primary, IsActive = true }));
            Assert.Equal(100m, await Balance(app, other.PhoneNumber));
        }

        [Fact]
        public async Task Balance_is_transferred_between_prepaid_numbers_when_the_sender_has_enough()
        {
            var (_, sender) = await _api.Subscriber(balance: 30);
            var (receiver, receiverApp) = await _api.Subscriber(balance: 10);

            await sender.PostAsJsonAsync("api/mobile/v1/huawei/account/validateBalanceTransfer", new { receiverPhoneNumber = receiver.PhoneNumber, amount = 5 }).Json();
            await sender.PostAsJsonAsync("api/mobile/v1/huawei/account/transferBalance", new { receiverPhoneNumber = "966" + receiver.PhoneNumber, amount = 5 }).Json();
            Assert.Equal((25m, 15m), (await Balance(sender), await Balance(receiverApp)));

            var refused = await sender.PostAsJsonAsync("api/mobile/v1/huawei/account/transferBalance", new { receiverPhoneNumber = receiver.PhoneNumber, amount = 50 });
            Assert.Equal("The balance is not enough.", (await refused.Content.ReadFromJsonAsync<System.Text.Json.JsonElement>()).Str("message"));
            Assert.Equal("General.InvalidData", await sender.PostAsJsonAsync("api/mobile/v1/huawei/account/validateBalanceTransfer", new { receiverPhoneNumber = receiver.PhoneNumber, amount = 7 }).Refused());
            Assert.Equal(25m, await Balance(sender));
        }

        [Fact]
        public async Task A_postpaid_client_reads_its_bills_usage_and_bill_file()
        {
            var bills = "<Usage><UsageRecord><Type>Voice</Type><Destination>500000002</Destination><Start>2026-11-10T10:00:00</Start><Quantity>4</Quantity><Charge>1.5</Charge></UsageRecord>"
                + "<UsageRecord><Type>Sms</Type><Destination>500000003</Destination><Start>2026-12-03T10:00:00</Start><Quantity>1</Quantity><Charge>0.5</Charge></UsageRecord></Usage>"
                + "<Bills><Bill><CycleId>202611</CycleId><From>2026-11-01T00:00:00</From><To>2026-11-30T23:59:59</To><DueDate>2026-12-15T00:00:00</DueDate><Amount>230</Amount><Paid>false</Paid>"
                + "<Items><BillItem><Description>Monthly fee</Description><Amount>200</Amount></BillItem><BillItem><Description>VAT</Description><Amount>30</Amount></BillItem></Items></Bill></Bills>";
            var (client, app) = await _api.Subscriber(paymentType: "Postpaid", primary: "POST_200", more: bills);
            _api.Db(db => db.ClientLines.Add(new ClientLine { ClientId = client.Id, Msisdn = client.PhoneNumber, Type = LineType.Primary, PaymentType = PaymentType.Postpaid, IsActive = true }));

            var due = await app.GetAsync("api/mobile/v1/huawei/billing/dueBalance").Json();
            Assert.Equal((230m, 0.5m), (due.GetProperty("dueAmount").GetDecimal(), due.GetProperty("unbilledAmount").GetDecimal()));
            Assert.Equal("202611", (await app.GetAsync("api/mobile/v1/huawei/billing/billHistory").Json()).GetProperty("bills").EnumerateArray().Single().Str("billCycleId"));
            Assert.Equal(2, (await app.GetAsync("api/mobile/v1/huawei/billing/billDetails/202611").Json()).GetProperty("items").GetArrayLength());
            var usage = await app.PostAsJsonAsync("api/mobile/v1/huawei/billing/SimUsage", new { startTime = "2026-11-01", endTime = "2026-11-30" }).Json();
            Assert.Equal(("Voice", 1.5m), (usage.GetProperty("records").EnumerateArray().Single().Str("type"), usage.GetProperty("totalCharge").GetDecimal()));
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo", await app.PostAsJsonAsync("api/mobile/v1/huawei/billing/SimUsage", new { msisdn = "500000001" }).Refused());

            var file = await app.PostAsJsonAsync("api/mobile/v1/huawei/billing/BillHistoryFile", new { phoneNumber = client.PhoneNumber, billCycleId = "202611" }).Json();
            Assert.Contains("\"Monthly fee\",200", Encoding.UTF8.GetString(Convert.FromBase64String(file.Str("content"))));
            Assert.Equal("General.NotFound", await app.GetAsync("api/mobile/v1/huawei/billing/billDetails/209901").Refused());
        }

        [Fact]
        public async Task A_client_reads_its_customer_information_and_changes_its_subscriber_information()
        {
            var (client, app) = await _api.Subscriber();
            Assert.Equal("1" + client.PhoneNumber, (await app.GetAsync("api/mobile/v1/huawei/customer/customerInformation").Json()).Str("idNumber"));

            await app.PostAsJsonAsync("api/mobile/v1/huawei/subscriber/changeSubscriberInformation", new { language = "Arabic", email = "new@line.local" }).Json();
            Assert.Equal("Arabic", (await app.GetAsync("api/mobile/v1/huawei/subscriber/querySubInfo").Json()).Str("language"));
            Assert.Equal("S" + client.PhoneNumber, (await app.GetAsync("api/mobile/v1/huawei/subscriber/entityIds").Json()).Str("subscriberId"));
            Assert.Equal("new@line.local", (await app.PostAsJsonAsync("api/mobile/v1/huawei/subscriber/subscriberAllInformation", new { }).Json()).GetProperty("customer").Str("email"));
            Assert.Equal("MNP0001", (await app.GetAsync("api/mobile/v1/huawei/subscriber/mnpOrder?phoneNumber=566600001").Json()).Str("orderId"));

            var (other, _) = await _api.Subscriber();
            const string NotOwn = "Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo";
            Assert.Equal(NotOwn, await app.PostAsJsonAsync("api/mobile/v1/huawei/subscriber/changeSubscriberInformation", new { phoneNumber = other.PhoneNumber, email = "x@line.local" }).Refused());
            Assert.Equal(NotOwn, await app.GetAsync($"api/mobile/v1/huawei/subscriber/querySubInfo?serviceNumber={other.PhoneNumber}").Refused());
            Assert.Equal(NotOwn, await app.GetAsync($"api/mobile/v1/huawei/subscriber/entityIds?serviceNumber={other.PhoneNumber}").Refused());
            Assert.Equal(NotOwn, await app.PostAsJsonAsync("api/mobile/v1/huawei/subscriber/subscriberAllInformation", new { phoneNumber = other.PhoneNumber }).Refused());
        }

        [Fact]
        public async Task Sims_numbers_and_tiers_are_read_and_a_number_is_picked_by_one_client_at_a_time()
        {
            var (_, app) = await _api.NewClient();
            Assert.Equal("Available", (await app.GetAsync("api/mobile/v1/huawei/inventory/simStatus?iccid=8996600000000000001&puk=11112222").Json()).Str("status"));
            Assert.Equal("Huawei.InvalidPuk", await app.GetAsync("api/mobile/v1/huawei/inventory/simStatus?iccid=8996600000000000001&puk=1").Refused());
            Assert.Equal("Huawei.SimNotFound", await app.GetAsync("api/mobile/v1/huawei/inventory/simStatus?iccid=1").Refused());

            var tiers = (await app.GetAsync("api/mobile/v1/huawei/inventory/availableNumberTiers").Json()).GetProperty("tiers").EnumerateArray();
            Assert.Contains(tiers, t => t.Str("tier") == "Gold" && t.GetProperty("price").GetDecimal() == 500);
            var silver = (await app.GetAsync("api/mobile/v1/huawei/inventory/availableNumbers?numberLevel=Silver&simType=Unknown").Json()).GetProperty("numbers").EnumerateArray().First();
            Assert.Equal(100m, silver.GetProperty("price").GetDecimal());
            Assert.All((await app.GetAsync("api/mobile/v1/huawei/inventory/availableFreeNumbers").Json()).GetProperty("numbers").EnumerateArray(), n => Assert.Equal("Free", n.Str("tier")));

            var number = silver.Str("msisdn");
            Assert.Equal("Picked", (await app.GetAsync($"api/mobile/v1/huawei/inventory/operateMsisdn?operationType=Pick&msisdn={number}").Json()).Str("status"));
            var (_, other) = await _api.NewClient();
            Assert.Equal("Huawei.NumberNotAvailable", await other.GetAsync($"api/mobile/v1/huawei/inventory/operateMsisdn?operationType=Pick&msisdn={number}").Refused());
            Assert.Equal("Huawei.NumberNotPicked", await other.GetAsync($"api/mobile/v1/huawei/inventory/operateMsisdn?operationType=Unpick&msisdn={number}").Refused());
            await app.GetAsync($"api/mobile/v1/huawei/inventory/operateMsisdn?operationType=Unpick&msisdn={number}").Json();
        }

        [Fact]
        public async Task Recharges_by_cash_and_voucher_are_logged_and_a_voucher_is_used_once()
        {
            var (client, app) = await _api.Subscriber(balance: 0);
            var pin = Random.Shared.NextInt64(1_000_000_000_000, 9_999_999_999_999).ToString();
            using (var hosts = new HttpClient())
                (await hosts.PostAsync($"{ApiFixture.Bss}vouchers?pin={pin}&amount=50", null)).EnsureSuccessStatusCode();

            Assert.Equal(20m, (await app.PostAsJsonAsync("api/mobile/v1/huawei/recharge/rechargeByCash", new { amount = 20 }).Json()).GetProperty("balance").GetDecimal());
            var voucher = await app.PostAsJsonAsync("api/mobile/v1/huawei/recharge/rechargeByVoucher", new { phoneNumber = "0" + client.PhoneNumber, voucherPin = pin }).Json();
            Assert.Equal(70m, voucher.GetProperty("balance").GetDecimal());
            Assert.Equal("Huawei.VoucherUsed", await app.PostAsJsonAsync("api/mobile/v1/huawei/recharge/rechargeByVoucher", new { voucherPin = pin }).Refused());

            var log = await app.PostAsJsonAsync("api/mobile/v1/huawei/recharge/rechargeLog", new { }).Json();
            Assert.Equal(new[] { "Voucher", "Cash" }, log.EnumerateArray().Select(r => r.Str("channel")));
        }

        [Fact]
        public async Task An_order_summary_prices_the_items_with_VAT()
        {
            var summary = await _api.CreateClient().PostAsJsonAsync("api/mobile/v1/huawei/utility/orderSummary", new { itemToBeDeliveredUniqueId = "SIM", vasPackageUniqueId = "DELIVERY", isMNP = true, discountAmount = 99 })
                .Refused(401);
            Assert.Equal("General.Unauthorized", summary);
            var (_, app) = await _api.NewClient();
            var fees = await app.PostAsJsonAsync("api/mobile/v1/huawei/utility/orderSummary", new { itemToBeDeliveredUniqueId = "SIM", vasPackageUniqueId = "DELIVERY", isMNP = true }).Json();
            Assert.Equal((3, 40m, 6m, 46m), (fees.GetProperty("items").GetArrayLength(), fees.GetProperty("subTotal").GetDecimal(), fees.GetProperty("vat").GetDecimal(), fees.GetProperty("total").GetDecimal()));
        }

        [Fact]
        public async Task Offerings_are_changed_added_and_cancelled_and_their_orders_read()
        {
            var (client, app) = await _api.Subscriber(balance: 40);
            Assert.Equal("PRE_BASIC", (await app.GetAsync("api/mobile/v1/huawei/offering/purchasedPrimaryOffering").Json()).Str("offeringId"));
            Assert.Equal(new[] { "PRE_PLUS" }, (await app.GetAsync($"api/mobile/v1/huawei/offering/availablePrimaryOfferings?phoneNumber={client.PhoneNumber}").Json()).EnumerateArray().Select(o => o.Str("offeringId")));
            Assert.Contains((await app.GetAsync("api/mobile/v1/huawei/offering/allSupplementaryOfferings").Json()).EnumerateArray(), o => o.Str("offeringId") == "ADD_ROAM_GCC");

            var added = await app.PutAsJsonAsync("api/mobile/v1/huawei/offering/changeSupplementaryOffering", new { offeringId = "ADD_DATA_5GB" }).Json();
            Assert.Equal("ADD_DATA_5GB", (await app.GetAsync("api/mobile/v1/huawei/offering/purchasedSupplementaryOfferings").Json()).EnumerateArray().Single().Str("offeringId"));
            Assert.Equal(10m, await Balance(app));
            Assert.Equal("Huawei.InsufficientBalance", await app.PutAsJsonAsync("api/mobile/v1/huawei/offering/changeSupplementaryOffering", new { offeringId = "ADD_ROAM_GCC" }).Refused());
            Assert.DoesNotContain((await app.GetAsync($"api/mobile/v1/huawei/offering/availableSupplementaryOfferings?phoneNumber={client.PhoneNumber}").Json()).EnumerateArray(), o => o.Str("offeringId") == "ADD_DATA_5GB");
            var (other, otherApp) = await _api.Subscriber();
            const string NotOwn = "Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo";
            Assert.Equal(NotOwn, await otherApp.PostAsJsonAsync("api/mobile/v1/huawei/offering/cancelSupplementaryOffering", new { phoneNumber = client.PhoneNumber, offeringId = "ADD_DATA_5GB" }).Refused());
            Assert.Equal(NotOwn, await otherApp.GetAsync($"api/mobile/v1/huawei/offering/purchasedSupplementaryOfferings?phoneNumber={client.PhoneNumber}").Refused());
            Assert.Equal(NotOwn, await otherApp.GetAsync($"api/mobile/v1/huawei/offering/purchasedPrimaryOffering?phoneNumber={client.PhoneNumber}").Refused());
            Assert.Equal(NotOwn, await otherApp.PutAsJsonAsync("api/mobile/v1/huawei/offering/changeSupplementaryOffering", new { phoneNumber = client.PhoneNumber, offeringId = "ADD_ROAM_GCC" }).Refused());
            (await app.PostAsJsonAsync("api/mobile/v1/huawei/offering/cancelSupplementaryOffering", new { offeringId = "ADD_DATA_5GB" })).EnsureSuccessStatusCode();

            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            Assert.Equal(NotOwn, await app.PutAsJsonAsync("api/mobile/v1/huawei/offering/changePrimaryOffering", new { phoneNumber = other.PhoneNumber, offeringId = "PRE_PLUS" }).Refused());
            var orderId = await (await app.PutAsJsonAsync("api/mobile/v1/huawei/offering/changePrimaryOffering", new { offeringId = "PRE_PLUS" })).Content.ReadAsStringAsync();
            var order = await app.GetAsync($"api/mobile/v1/huawei/order/retrieve-order?orderId={orderId}").Json();
            Assert.Equal(("ChangePrimaryOffering", client.PhoneNumber), (order.Str("type"), order.Str("msisdn")));
            Assert.Equal("Huawei.PaymentTypeMismatch", await app.PostAsJsonAsync("api/mobile/v1/huawei/offering/newPlanSubscription", new { offeringId = "POST_300" }).Refused());
            Assert.Equal(added.Str("orderId").Length, (await app.PostAsJsonAsync("api/mobile/v1/huawei/offering/newPlanSubscription", new { offeringId = "PRE_BASIC" }).Json()).Str("orderId").Length);
        }

        [Fact]
        public async Task Payment_type_changes_once_it_is_allowed()
        {
            var (client, app) = await _api.NewClient();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            await ApiFixture.Provide("numbers", $"<Number><Msisdn>{client.PhoneNumber}</Msisdn><Tier>Free</Tier><SimType>Physical</SimType></Number>");
            await _api.Delivered(app, new { itemToBeDeliveredName = "SIM", msisdn = client.PhoneNumber, numberTier = "Free", details = new { latitude = 24.7, longitude = 46.7 } });
            await _api.Confirm(app, await ApiFixture.Person());
            await app.PostAsJsonAsync("api/mobile/v1/user/activate-sim", new { iccId = await ApiFixture.Sim() }).Json();
            Assert.Equal("Huawei.SamePaymentType", await app.PostAsJsonAsync("api/mobile/v1/huawei/offering/validateChangePaymentType", new { paymentType = "Prepaid" }).Refused());
            var (other, _) = await _api.Subscriber();
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo", await app.PostAsJsonAsync("api/mobile/v1/huawei/offering/validateChangePaymentType", new { phoneNumber = other.PhoneNumber, paymentType = "Postpaid" }).Refused());
            await app.PostAsJsonAsync("api/mobile/v1/huawei/offering/validateChangePaymentType", new { paymentType = "Postpaid" }).Json();

            await app.PutAsJsonAsync("api/mobile/v1/huawei/offering/changePaymentType", new { paymentType = "Postpaid", offeringId = "POST_200" }).Json();
            Assert.Equal("Postpaid", (await app.GetAsync("api/mobile/v1/huawei/subscriber/querySubInfo").Json()).Str("paymentType"));
            Assert.Equal("Postpaid", (await app.GetAsync("api/mobile/v1/huawei/billing/dueBalance").Json()).Str("paymentType"));
        }

        [Fact]
        public async Task The_credit_limit_job_sets_each_postpaid_limit_once_a_month()
        {
            var msisdn = "5" + Random.Shared.Next(10000000, 99999999);
            await ApiFixture.Provision(msisdn, "Postpaid", "POST_300", 0);
            using var scope = _api.Services.CreateScope();
            var offerings = scope.ServiceProvider.GetRequiredService<IOfferingHuaweiService>();

            await offerings.ChangeCreditLimit();
            Assert.Equal(600m, (await offerings.QuerySubscriber(msisdn)).CreditLimit);
            using (var hosts = new HttpClient())
                (await hosts.PutAsync($"{ApiFixture.Bss}subscribers/{msisdn}/creditLimit?amount=100", null)).EnsureSuccessStatusCode();
            await offerings.ChangeCreditLimit();
            Assert.Equal(100m, (await offerings.QuerySubscriber(msisdn)).CreditLimit);
            Assert.Equal(1, _api.Db(db => db.CreditLimitChanges.Count(c => c.Msisdn == msisdn)));
        }
    }
}
