// Stand-in for the delivery partner, under /oto on the stand-in host: cities with the area each
// covers, a calendar of delivery windows (days ahead, closed days, holidays, orders per window),
// the partner's product list (all from oto-data.json), and orders kept in memory with the
// partner's id. A courier's scan (POST /oto/orders/{id}/advance) moves an order on
// (new, outForDelivery, delivered) and the partner calls the order's callback URL with PUT, as it
// calls the program's api/mobile/v1/delivery/updateOrder. It speaks JSON; a refusal is 400 or 404
// with a code.
using System.Net.Http.Json;

namespace TorroRex.Stubs.Hosts
{
    public class City
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string NameAr { get; set; }
        public double MinLat { get; set; }
        public double MaxLat { get; set; }
        public double MinLon { get; set; }
        public double MaxLon { get; set; }

        public bool Covers(double lat, double lon) => lat >= MinLat && lat <= MaxLat && lon >= MinLon && lon <= MaxLon;
    }

    public class Calendar
    {
        public int DaysAhead { get; set; }
        public List<DayOfWeek> ClosedDays { get; set; } = new();
        public List<DateTime> Holidays { get; set; } = new();
        /// <summary>Delivery windows as start and end hours.</summary>
        public List<int[]> Windows { get; set; } = new();
        public int Capacity { get; set; }
    }

    public class OtoData
    {
        public List<City> Cities { get; set; } = new();
        public Calendar Calendar { get; set; }
        public List<PartnerProduct> Products { get; set; } = new();
    }

    public record PartnerProduct(int Id, string NameEn, string NameAr, decimal Price);

    public record Slot(string Id, DateTime Start, DateTime End);

    public record Point(double Latitude, double Longitude);

    public class DeliveryOrder
    {
        public string PartnerOrderId { get; set; }
        public string Reference { get; set; }
        public string CustomerName { get; set; }
        public string Phone { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
        public string SlotId { get; set; }
        public int CityId { get; set; }
        public List<string> Items { get; set; } = new();
        public string CallbackUrl { get; set; }
        public string Status { get; set; }
    }

    public static class Oto
    {
        private static readonly string[] Steps = { "new", "outForDelivery", "delivered" };

        public static void MapOto(this WebApplication app, OtoData data)
        {
            var orders = new List<DeliveryOrder>();
            var callbacks = new HttpClient();
            IResult Refuse(string code, string message, int status = 400) => Results.Json(new { code, message }, statusCode: status);
            City CityOf(double lat, double lon) => data.Cities.FirstOrDefault(c => c.Covers(lat, lon));
            List<Slot> Slots(City city)
            {
                var slots = new List<Slot>();
                for (var day = DateTime.UtcNow.Date.AddDays(1); slots.Count < data.Calendar.DaysAhead * data.Calendar.Windows.Count; day = day.AddDays(1))
                    if (!data.Calendar.ClosedDays.Contains(day.DayOfWeek) && !data.Calendar.Holidays.Contains(day))
                        slots.AddRange(data.Calendar.Windows.Select(w => new Slot($"{city.Id}-{day:yyyyMMdd}-{w[0]:00}", day.AddHours(w[0]), day.AddHours(w[1]))));
                return slots.Where(s => orders.Count(o => o.SlotId == s.Id && o.Status != "cancelled") < data.Calendar.Capacity).ToList();
            }

            var oto = app.MapGroup("/oto");
            oto.MapGet("/health", () => new { status = "ok" });
            oto.MapGet("/cities", (int? page, int? size) => new { count = data.Cities.Count, data = data.Cities.Skip(((page ?? 1) - 1) * (size ?? 20)).Take(size ?? 20) });
            oto.MapGet("/products", (int? page, int? size) => new { count = data.Products.Count, data = data.Products.Skip(((page ?? 1) - 1) * (size ?? 20)).Take(size ?? 20) });
            oto.MapPost("/coverage", (Point point) => CityOf(point.Latitude, point.Longitude) is { } city
                ? Results.Json(new { covered = true, cityId = city.Id, city = city.Name })
                : Results.Json(new { covered = false }));
            oto.MapPost("/slots", (Point point) => CityOf(point.Latitude, point.Longitude) is { } city
                ? Results.Json(Slots(city)) : Refuse("NotCovered", "The point is outside the covered cities"));
            oto.MapPost("/orders", (DeliveryOrder order) =>
            {
                lock (orders)
                {
                    var city = CityOf(order.Latitude, order.Longitude);
                    if (city == null)
                        return Refuse("NotCovered", "The point is outside the covered cities");
                    var slots = Slots(city);
                    if (order.SlotId != null ? slots.All(s => s.Id != order.SlotId) : slots.Count == 0)
                        return Refuse("SlotNotAvailable", "The delivery window is not available");
                    (order.PartnerOrderId, order.CityId, order.SlotId, order.Status) = ("OTO" + (100001 + orders.Count), city.Id, order.SlotId ?? slots[0].Id, Steps[0]);
                    orders.Add(order);
                    return Results.Json(order);
                }
            });
            oto.MapPost("/orders/{id}/{action}", async (string id, string action) =>
            {
                var order = orders.FirstOrDefault(o => o.PartnerOrderId == id);
                if (order == null)
                    return Refuse("OrderNotFound", $"No order {id}", 404);
                var step = Array.IndexOf(Steps, order.Status);
                if (step < 0 || step == Steps.Length - 1 || action != "advance" && action != "cancel")
                    return Refuse("InvalidStatus", $"Order {id} is {order.Status}");
                order.Status = action == "cancel" ? "cancelled" : Steps[step + 1];
                if (action == "advance" && order.CallbackUrl != null)
                    try
                    {
                        await callbacks.PutAsJsonAsync(order.CallbackUrl, new { orderId = order.Reference, order.PartnerOrderId, order.Status });
                    }
                    catch (HttpRequestException e)
                    {
                        app.Logger.LogWarning("Callback to {url} failed: {error}", order.CallbackUrl, e.Message);
                    }
                return Results.Json(order);
            });
        }
    }
}
