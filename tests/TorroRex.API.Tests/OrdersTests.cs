using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Entities.Database.Models;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Tests
{
    /// <summary>Orders: delivery, orders of every kind, the partner's callback, admin orders, products, number portability.</summary>
    [Collection("Api")]
    public class OrdersTests
    {
        private const string Delivery = "api/mobile/v1/delivery/";
        private const string Portability = "api/mobile/v1/portability/";
        private static readonly object Riyadh = new { latitude = 24.7, longitude = 46.7, address = "Olaya street" };
        private readonly ApiFixture _api;

        public OrdersTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>A guest of the app, let in with an early access code.</summary>
        private async Task<HttpClient> Guest()
        {
            var phone = "5" + Random.Shared.Next(10000000, 99999999);
            await (await _api.SignIn()).PostAsJsonAsync("api/EarlyAccessCode", new { phoneNumber = phone, expiryDate = DateTime.UtcNow.AddDays(1) }).Json();
            var guest = _api.CreateClient();
            await guest.PostAsJsonAsync("api/mobile/v1/accessCode/request", new { phoneNumber = phone }).Json();
            var token = (await guest.PostAsJsonAsync("api/mobile/v1/accessCode/verify", new { phoneNumber = phone, passcode = await _api.LastCode(phone) }).Json()).Str("token");
            guest.DefaultRequestHeaders.Add("X-SessionToken", token);
            guest.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            return guest;
        }

        private async Task<(Client Client, HttpClient App)> Client()
        {
            var (client, app) = await _api.Subscriber();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            return (client, app);
        }

        [Fact]
        public async Task The_app_finds_the_covered_cities_and_free_delivery_slots_of_a_place()
        {
            var guest = await Guest();
            var covered = await guest.PostAsJsonAsync(Delivery + "checkCoverage", Riyadh).Json();
            Assert.Equal((true, "Riyadh"), (covered.GetProperty("covered").GetBoolean(), covered.Str("city")));
            Assert.False((await guest.PostAsJsonAsync(Delivery + "checkCoverage", new { latitude = 10, longitude = 10 }).Json()).GetProperty("covered").GetBoolean());
            var slots = (await guest.PostAsJsonAsync(Delivery + "availableTimeSlots", Riyadh).Json()).Data().Select(s => s.GetProperty("start").GetDateTime()).ToList();
            Assert.True(slots.Count > 0 && slots.All(s => s > DateTime.UtcNow && s.DayOfWeek != DayOfWeek.Friday));
            Assert.Equal("Oto.NotCovered", await guest.PostAsJsonAsync(Delivery + "availableTimeSlots", new { latitude = 10, longitude = 10 }).Refused());

            var (_, app) = await Client();
            Assert.Contains("Jeddah", (await app.PostAsJsonAsync(Delivery + "availableCities", new { }).Json()).Data().Select(c => c.Str("name")));
        }

        [Fact]
        public async Task A_guest_orders_a_SIM_with_a_number_becomes_its_client_and_follows_the_delivery()
        {
            var guest = await Guest();
            var slot = (await guest.PostAsJsonAsync(Delivery + "availableTimeSlots", Riyadh).Json()).Data().Last().Str("id");
            var number = await ApiFixture.FreeNumber();
            var order = new { itemToBeDeliveredName = "SIM", msisdn = "966" + number, numberTier = "Silver", details = new { latitude = 24.7, longitude = 46.7, address = "Olaya", shippingNotes = "<b>Ring</b> twice", slotId = slot } };
            var created = await guest.PostAsJsonAsync(Delivery + "createOrder", order).Json();
            Assert.Equal((number, "New", 146m, slot), (created.Str("msisdn"), created.Str("status"), created.GetProperty("amount").GetDecimal(), created.Str("slotId")));
            Assert.Equal(created.Str("orderId"), (await guest.PostAsJsonAsync(Delivery + "createOrder", order).Json()).Str("orderId"));
            var saved = _api.Db(db => db.OtoOrders.Single(o => o.OrderId == created.Str("orderId")));
            Assert.Equal((number, "Ring twice"), (_api.Db(db => db.Clients.Find(saved.ClientId).PhoneNumber), saved.ShippingNotes));

            using (var hosts = new HttpClient())
            {
                var partner = await hosts.PostAsync($"http://127.0.0.1:5100/oto/orders/{created.Str("partnerOrderId")}/advance", null).Json();
                await _api.CreateClient().PutAsJsonAsync(Delivery + "updateOrder", new { orderId = partner.Str("reference"), partnerOrderId = partner.Str("partnerOrderId"), status = partner.Str("status") }).Json();
            }
            Assert.Equal("OutForDelivery", (await (await _api.SignIn()).GetAsync($"api/Order/{created.Int("id")}").Json()).Str("status"));
            Assert.Equal("General.NotFound", await _api.CreateClient().PutAsJsonAsync(Delivery + "updateOrder", new { orderId = "TR0", status = "delivered" }).Refused());
        }

        [Fact]
        public async Task A_new_lines_number_must_be_of_the_orders_tier_and_not_picked_by_another_and_an_order_needs_a_known_item_and_a_number()
        {
            var (_, app) = await Client();
            var (_, other) = await Client();
            var number = await ApiFixture.FreeNumber();
            await other.GetAsync($"api/mobile/v1/huawei/inventory/operateMsisdn?operationType=Pick&msisdn={number}").Json();
            Assert.Equal("Huawei.NumberNotAvailable", await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "SIM", msisdn = number, numberTier = "Silver", details = Riyadh }).Refused());
            Assert.Equal("General.InvalidData", await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "SIM", msisdn = await ApiFixture.FreeNumber(), numberTier = "Gold" }).Refused());
            Assert.Equal(HttpStatusCode.NoContent, (await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "Router", msisdn = number })).StatusCode);
            Assert.Equal("General.InvalidRequest", await (await Guest()).PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "SIM", numberTier = "Free" }).Refused());
        }

        [Fact]
        public async Task SIM_cards_for_the_clients_own_lines_are_priced_with_the_one_off_fees_and_an_eSIM_waits_for_activation()
        {
            var (client, app) = await Client();
            var (stranger, _) = await Client();
            var extra = await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "extrasim", msisdn = client.PhoneNumber, details = Riyadh }).Json();
            Assert.Equal(("ExtraSIM", 40.25m), (extra.Str("boughtItemName"), extra.GetProperty("amount").GetDecimal()));
            Assert.Equal("ExtraSIM", (await app.GetAsync($"{Delivery}extraSimOrderDetails?orderId={extra.Int("id")}").Json()).Str("boughtItemName"));
            var junior = await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "BlueJunior", msisdn = client.PhoneNumber, details = Riyadh }).Json();
            Assert.Equal(client.PhoneNumber, (await app.GetAsync($"{Delivery}blueJuniorOrderDetails?orderId={junior.Int("id")}").Json()).Str("msisdn"));
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo",
                await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "SimReplacement", msisdn = stranger.PhoneNumber, details = Riyadh }).Refused());

            var number = await ApiFixture.FreeNumber();
            var esim = await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "SIM", msisdn = number, numberTier = "Silver", simType = "eSim" }).Json();
            Assert.Equal(("PendingForHuawei", 128.75m, false), (esim.Str("status"), esim.GetProperty("amount").GetDecimal(), esim.TryGetProperty("partnerOrderId", out _)));
            Assert.Equal("Waiting for activation", (await app.GetAsync($"{Delivery}orderStatus?orderId={esim.Str("orderId")}").Json()).Str("statusName"));
            var other = await ApiFixture.FreeNumber("Gold");
            await app.PostAsJsonAsync(Delivery + "changeMsisdn", new { orderId = esim.Str("orderId"), msisdn = other, numberTier = "Gold" }).Json();
            var details = await app.GetAsync(Delivery + "details").Json();
            Assert.Equal((other, 528.75m), (details.Str("msisdn"), details.GetProperty("amount").GetDecimal()));
            var (_, picker) = await Client();
            await picker.GetAsync($"api/mobile/v1/huawei/inventory/operateMsisdn?operationType=Pick&msisdn={number}").Json();
        }

        [Fact]
        public async Task Recharge_bill_and_shop_orders_are_created_unpaid_and_read_back()
        {
            var (client, app) = await Client();
            var denomination = _api.Db(db => db.RechargeDenominations.Add(new RechargeDenomination { Amount = 50, LabelEn = "50", IsActive = true }).Entity);
            var recharge = await (await Guest()).PostAsJsonAsync(Delivery + "createERechargeOrder", new { phoneNumber = "0" + client.PhoneNumber, denominationId = denomination.Id }).Json();
            Assert.Equal((client.PhoneNumber, 50m, false), (recharge.Str("msisdn"), recharge.GetProperty("amount").GetDecimal(), recharge.GetProperty("isPaid").GetBoolean()));
            Assert.Equal("General_InformationException_UnauthorizedMissingParameters", await (await Guest()).PostAsJsonAsync(Delivery + "createERechargeOrder", new { denominationId = denomination.Id }).Refused());
            var any = await app.PostAsJsonAsync(Delivery + "RechargeOrderAnyAmount", new { amount = 35 }).Json();
            Assert.Equal("New", (await app.GetAsync($"{Delivery}RechargeOrderAnyAmountDetails?orderId={any.Str("orderId")}").Json()).Str("statusName"));
            Assert.Equal("General.InvalidData", await app.PostAsJsonAsync(Delivery + "createInvoiceOrder", new { amount = 0 }).Refused());
            var invoice = await app.PostAsJsonAsync(Delivery + "createInvoiceOrder", new { amount = 120 }).Json();
            Assert.Equal(120m, (await app.GetAsync($"{Delivery}invoiceOrderDetails?associatedOrderId={invoice.Str("orderId")}").Json()).GetProperty("amount").GetDecimal());

            var product = _api.Db(db => db.Products.Add(new Entities.Database.Models.OTO.Product { NameEn = "Phone case", NameAr = "غطاء جوال", Price = 49, IsActive = true }).Entity);
            var shop = await app.PostAsJsonAsync(Delivery + "createShopOrder", new { productId = product.Id, quantity = 2, details = Riyadh }).Json();
            app.DefaultRequestHeaders.Add("X-Language", "Arabic");
            var details = await app.GetAsync($"{Delivery}shopOrderDetails?associatedOrderId={shop.Str("orderId")}").Json();
            Assert.Equal(("غطاء جوال", 98m, "جديد"), (details.Str("productName"), details.GetProperty("amount").GetDecimal(), details.Str("statusName")));
            Assert.Equal(3, (await app.GetAsync("api/mobile/v1/user/orders").Json()).GetProperty("count").GetInt32());
            Assert.Empty((await app.GetAsync("api/mobile/v1/user/orders?onlyPaid=true").Json()).Data());
            Assert.False((await app.GetAsync(Delivery + "disabledServices").Json()).GetProperty("isSimReplacementDisabled").GetBoolean());
        }

        [Fact]
        public async Task A_guest_verified_by_its_id_sees_and_cancels_its_lines_SIM_replacement()
        {
            var (client, app) = await Client();
            var guest = _api.CreateClient();
            guest.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            Assert.Equal("SimReplacementVerificationFailed", await guest.PostAsJsonAsync("api/mobile/v1/user/guestStatus", new { msisdn = client.PhoneNumber, idNumber = "1" }).Refused());
            var order = await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "SimReplacement", msisdn = client.PhoneNumber, details = Riyadh }).Json();
            var status = await guest.PostAsJsonAsync("api/mobile/v1/user/guestStatus", new { msisdn = client.PhoneNumber, idNumber = "1" + client.PhoneNumber }).Json();
            Assert.Equal(order.Str("orderId"), status.Str("pendingOrderId"));

            var (_, other) = await Client();
            Assert.Equal("General.NotFound", await other.GetAsync($"{Delivery}simReplacementOrderDetails?orderId={order.Int("id")}").Refused());
            Assert.Equal("SimReplacementVerificationFailed", await guest.GetAsync($"api/mobile/v1/user/cancelSimReplacementOrder?msisdn={client.PhoneNumber}").Refused());
            (await guest.GetAsync($"api/mobile/v1/user/cancelSimReplacementOrder?msisdn={client.PhoneNumber}&idNumber=1{client.PhoneNumber}")).EnsureSuccessStatusCode();
            Assert.Equal("Cancelled", (await app.GetAsync($"{Delivery}simReplacementOrderDetails?orderId={order.Int("id")}").Json()).Str("status"));
            Assert.Equal("General.NotFound", await guest.GetAsync($"api/mobile/v1/user/cancelSimReplacementOrder?msisdn={client.PhoneNumber}&idNumber=1{client.PhoneNumber}").Refused());
        }

        [Fact]
        public async Task The_portal_reads_orders_and_manages_products_and_the_app_lists_the_active_ones()
        {
            var (client, app) = await Client();
            var order = await app.PostAsJsonAsync(Delivery + "RechargeOrderAnyAmount", new { amount = 10 }).Json();
            var admin = await _api.SignIn();
            Assert.Equal(order.Str("orderId"), (await admin.GetAsync($"api/Order?clientId={client.Id}").Json()).Data().Single().Str("orderId"));
            Assert.Equal(client.Id, (await admin.GetAsync($"api/Order/{order.Int("id")}").Json()).Int("clientId"));
            Assert.Equal(1, (await admin.GetAsync($"api/Order/totals?clientId={client.Id}&boughtItemName=RechargeAnyAmount").Json()).Int("count"));

            var name = "Router " + Guid.NewGuid().ToString("N")[..6];
            var product = await admin.PostAsJsonAsync("api/Product", new { nameEn = name, nameAr = "راوتر", price = 299, isActive = true }).Json();
            Assert.Equal(1, (await admin.GetAsync($"api/Product/totals?nameEn={name}").Json()).Int("count"));
            Assert.Equal(name, (await app.GetAsync("api/mobile/v1/product").Json()).Data().Single(p => p.Int("id") == product.Int("id")).Str("name"));
            await admin.PutAsJsonAsync("api/Product", new { id = product.Int("id"), nameEn = name, price = 299, isActive = false }).Json();
            Assert.Equal("General.NotFound", await app.GetAsync($"api/mobile/v1/product/{product.Int("id")}").Refused());
            await admin.DeleteAsync($"api/Product/{product.Int("id")}").Json();
            Assert.Equal("General.NotFound", await admin.GetAsync($"api/Product/{product.Int("id")}").Refused());
            Assert.Contains("4G router", (await admin.PostAsJsonAsync("api/Product/productList", new { }).Json()).Data().Select(p => p.Str("nameEn")));
        }

        [Fact]
        public async Task A_number_from_another_operator_is_applied_for_requested_followed_to_completion_and_activated()
        {
            var (_, app) = await Client();
            Assert.Equal("Huawei.IdMismatch", await app.PostAsJsonAsync(Portability + "validatePortingData", new { msisdn = "566600003", idNumber = "1" }).Refused());
            Assert.Equal("Huawei.NotPortable", await app.PostAsJsonAsync(Portability + "submitPortInApplication", new { msisdn = "500000001", idNumber = "1000000001" }).Refused());
            var (msisdn, idNumber) = ("5666" + Random.Shared.Next(10000, 99999), await ApiFixture.Person());
            await ApiFixture.Provide("portable", $"<PortableNumber><Msisdn>{msisdn}</Msisdn><DonorOperator>Third Operator</DonorOperator><IdNumber>{idNumber}</IdNumber></PortableNumber>");
            var application = await app.PostAsJsonAsync(Portability + "submitPortInApplication", new { msisdn = "0" + msisdn, idNumber }).Json();
            var requested = await app.PostAsJsonAsync(Portability + "requestPortIn", new { applicationId = application.Int("applicationId") }).Json();
            Assert.Equal("OperationNotAllowed", await app.PostAsJsonAsync(Portability + "requestPortIn", new { applicationId = application.Int("applicationId") }).Refused());
            using (var hosts = new HttpClient())
                (await hosts.PutAsync($"{ApiFixture.Bss}mnp/{requested.Str("mnpOrderId")}?status=Completed", null)).EnsureSuccessStatusCode();
            (await app.PostAsync($"{Portability}checkMNPStatus?orderId={application.Int("applicationId")}", null)).EnsureSuccessStatusCode();
            var status = await app.GetAsync(Portability + "status").Json();
            Assert.Equal((msisdn, "Completed", "Third Operator"), (status.Str("msisdn"), status.Str("status"), status.Str("donorOperator")));

            var order = await _api.Delivered(app, new { msisdn, details = Riyadh }, "createPortInOrder");
            Assert.Equal(("SIM", 46m), (order.Str("boughtItemName"), order.GetProperty("amount").GetDecimal()));
            var portIns = await _api.HealthFigure("PortIn Orders");
            await _api.Confirm(app, idNumber);
            Assert.Equal(msisdn, (await app.PostAsJsonAsync("api/mobile/v1/user/activate-sim", new { iccId = await ApiFixture.Sim() }).Json()).Str("msisdn"));
            Assert.Equal(portIns + 1, await _api.HealthFigure("PortIn Orders"));
        }

        [Fact]
        public async Task The_order_health_checks_count_todays_orders_and_the_report_mails_the_SIM_orders()
        {
            var (_, app) = await Client();
            var created = await app.PostAsJsonAsync(Delivery + "createOrder", new { itemToBeDeliveredName = "SIM", msisdn = await ApiFixture.FreeNumber(), numberTier = "Silver", details = Riyadh }).Json();
            var results = (await _api.CreateClient().GetFromJsonAsync<JsonElement>("api/HealthCheck")).GetProperty("results").EnumerateArray().ToDictionary(r => r.Str("name"));
            Assert.True(int.Parse(results["Deliviry Orders"].GetProperty("data").GetProperty("data").GetString()) >= 1);
            Assert.Equal("Healthy", results["OTO service"].Str("status"));

            using (var scope = _api.Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<IReportService>().SendSimOrderReportEmail();
            using var hosts = new HttpClient();
            var mail = (await hosts.GetFromJsonAsync<JsonElement[]>("http://127.0.0.1:5100/mail/messages?to=sales@torrorex.local")).Last();
            Assert.Contains(created.Str("orderId"), mail.Str("body"));
        }
    }
}
