// Stand-in for the Etisal trouble-ticket system, under /etisal on the stand-in host (also on
// port 80, which the API's health check probes): the ticket paths (request type, line type, main
// request, sub-requests) from etisal-data.json, and tickets kept in memory with their path,
// listed by number and read by id. It speaks JSON; a refusal is 400 or 404 with a code.
namespace TorroRex.Stubs.Hosts
{
    public class PathNode
    {
        public int Id { get; set; }
        public string En { get; set; }
        public string Ar { get; set; }
    }

    public class TicketPath
    {
        public string RequestType { get; set; }
        public PathNode LineType { get; set; }
        public PathNode MainRequest { get; set; }
        public PathNode SubRequest1 { get; set; }
        public PathNode SubRequest2 { get; set; }
    }

    public class EtisalTicket
    {
        public long Id { get; set; }
        /// <summary>General, DeleteMyLine, Refund or 330330.</summary>
        public string Kind { get; set; }
        public string Msisdn { get; set; }
        public string RequestType { get; set; }
        public int LineTypeId { get; set; }
        public int MainRequestId { get; set; }
        public int SubRequest1Id { get; set; }
        public int SubRequest2Id { get; set; }
        public string Description { get; set; }
        public decimal? Amount { get; set; }
        public string Iban { get; set; }
        public string ReportType { get; set; }
        public string Report { get; set; }
        public string DeviceType { get; set; }
        public string Status { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public static class Etisal
    {
        public static void MapEtisal(this WebApplication app, List<TicketPath> paths)
        {
            var tickets = new List<EtisalTicket>();
            IResult Refuse(string code, string message, int status = 400) => Results.Json(new { code, message }, statusCode: status);
            var etisal = app.MapGroup("/etisal");
            etisal.MapGet("/paths", () => paths);
            etisal.MapPost("/tickets", (EtisalTicket ticket) =>
            {
                if (string.IsNullOrEmpty(ticket.Msisdn))
                    return Refuse("InvalidNumber", "A ticket needs a number");
                if (ticket.Kind == "General" && !paths.Any(p => p.RequestType == ticket.RequestType && p.LineType.Id == ticket.LineTypeId && p.MainRequest.Id == ticket.MainRequestId
                        && p.SubRequest1.Id == ticket.SubRequest1Id && p.SubRequest2.Id == ticket.SubRequest2Id))
                    return Refuse("InvalidPath", "No such ticket path");
                if (ticket.Kind == "Refund" && !(ticket.Amount > 0))
                    return Refuse("InvalidAmount", "A refund needs an amount");
                if (ticket.Kind == "330330" && string.IsNullOrEmpty(ticket.ReportType))
                    return Refuse("InvalidPath", "A report needs its type");
                lock (tickets)
                {
                    (ticket.Id, ticket.Status, ticket.CreatedAt) = (5000001 + tickets.Count, "Open", DateTime.UtcNow);
                    tickets.Add(ticket);
                }
                return Results.Json(ticket);
            });
            etisal.MapGet("/tickets", (string msisdn, int? page, int? size) =>
            {
                var mine = tickets.Where(t => t.Msisdn == msisdn).OrderByDescending(t => t.Id).ToList();
                return Results.Json(new { count = mine.Count, tickets = mine.Skip(((page ?? 1) - 1) * (size ?? 20)).Take(size ?? 20) });
            });
            etisal.MapGet("/tickets/{id}", (long id) =>
                tickets.FirstOrDefault(t => t.Id == id) is { } ticket ? Results.Json(ticket) : Refuse("TicketNotFound", $"No ticket {id}", 404));
        }
    }
}
