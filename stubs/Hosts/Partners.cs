// Stand-ins for three partner servers, on the stand-in host, from partners-data.json: the events
// and tickets service under /webook (events with their seats; free tickets booked for a number,
// one booking per number and event), the video service under /vimeo (the album's videos), and
// the partner club under /alhilal (members by phone number, active or not, with their promoter).
// JSON; refusals are 400 or 404 with a code.
namespace TorroRex.Stubs.Hosts
{
    public class Event
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Venue { get; set; }
        public DateTime Date { get; set; }
        public int Seats { get; set; }
    }

    public record Video(string Id, string Title, string Description, int Duration, string ThumbnailUrl, string Link);

    public record PartnersData(List<Event> Events, List<Video> Videos);

    public record BookingRequest(string Msisdn, string Name, string Email, int Quantity);

    public record ClubMember(string PhoneNumber, string Name, string PromoterCode);

    public static class Partners
    {
        private static IResult Refuse(string code, string message, int status = 400) => Results.Json(new { code, message }, statusCode: status);

        public static void MapPartners(this WebApplication app, PartnersData data)
        {
            var bookings = new List<(string Id, string EventId, string Msisdn, List<string> Tickets)>();
            int SeatsLeft(Event e) => e.Seats - bookings.Where(b => b.EventId == e.Id).Sum(b => b.Tickets.Count);
            app.MapGet("/webook/events", (string msisdn) => data.Events.Where(e => e.Date > DateTime.UtcNow && SeatsLeft(e) > 0 && !bookings.Any(b => b.EventId == e.Id && b.Msisdn == msisdn))
                .Select(e => new { e.Id, e.Name, e.Venue, e.Date, SeatsLeft = SeatsLeft(e) }));
            app.MapPost("/webook/bookings", (BookingRequest request) =>
            {
                lock (bookings)
                {
                    var e = data.Events.Where(e => e.Date > DateTime.UtcNow && SeatsLeft(e) >= request.Quantity && !bookings.Any(b => b.EventId == e.Id && b.Msisdn == request.Msisdn))
                        .OrderBy(e => e.Date).FirstOrDefault();
                    if (e == null || string.IsNullOrEmpty(request.Msisdn) || request.Quantity < 1)
                        return Refuse("NoSeats", $"No event has {request.Quantity} free seats for {request.Msisdn}");
                    var booking = ("WB" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant(), e.Id, request.Msisdn,
                        Enumerable.Range(1, request.Quantity).Select(i => $"{e.Id}-{SeatsLeft(e) - i + 1:D4}").ToList());
                    bookings.Add(booking);
                    return Results.Json(new { bookingId = booking.Item1, eventId = e.Id, eventName = e.Name, tickets = booking.Item4 });
                }
            });

            app.MapGet("/vimeo/videos", () => new { total = data.Videos.Count, videos = data.Videos });

            var members = new System.Collections.Concurrent.ConcurrentDictionary<string, (ClubMember Member, string Id, string Status)>();
            IResult Member(string phone, Func<(ClubMember Member, string Id, string Status), IResult> action) =>
                members.TryGetValue(phone ?? "", out var m) ? action(m) : Refuse("CustomerNotFound", $"No member {phone}", 404);
            IResult Answer((ClubMember Member, string Id, string Status) m) => Results.Json(new { customerId = m.Id, phoneNumber = m.Member.PhoneNumber, status = m.Status });
            app.MapPost("/alhilal/customers", (ClubMember member) => members.TryAdd(member.PhoneNumber, (member, "AH" + (10001 + members.Count), "Inactive"))
                ? Answer(members[member.PhoneNumber]) : Refuse("CustomerExists", $"{member.PhoneNumber} is a member already"));
            app.MapPut("/alhilal/customers/{phone}", (string phone, ClubMember member) => Member(phone, m => Answer(members[phone] = (member with { PhoneNumber = phone }, m.Id, m.Status))));
            app.MapPut("/alhilal/customers/{phone}/{status}", (string phone, string status) => Member(phone, m => status is "Active" or "Inactive"
                ? Answer(members[phone] = (m.Member, m.Id, status)) : Refuse("InvalidStatus", status)));
            app.MapGet("/alhilal/customers/{phone}", (string phone) => Member(phone, Answer));
        }
    }
}
