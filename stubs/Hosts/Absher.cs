// Stand-in for the Absher identity verification service, under /absher on the stand-in host: an
// access token for any client id, and verification requests kept in memory. A request waits for
// the citizen once its activation starts; the citizen's answer in Absher is
// POST /absher/verifications/{id}/approve or /reject. It speaks JSON; a refusal is 400, 401 or 404 with a code.
namespace TorroRex.Stubs.Hosts
{
    public record AbsherTokenRequest(string ClientId, string ClientSecret);

    public record VerificationRequest(string IdNumber, string Msisdn);

    public class Verification
    {
        public string RequestId { get; set; }
        public string IdNumber { get; set; }
        public string Msisdn { get; set; }
        /// <summary>Created, Pending (waiting for the citizen), Approved or Rejected.</summary>
        public string Status { get; set; }
    }

    public static class Absher
    {
        public static void MapAbsher(this WebApplication app)
        {
            var tokens = new HashSet<string>();
            var verifications = new System.Collections.Concurrent.ConcurrentDictionary<string, Verification>();
            IResult Refuse(string code, string message, int status = 400) => Results.Json(new { code, message }, statusCode: status);
            IResult Authorized(HttpRequest http, Func<IResult> action)
            {
                lock (tokens)
                    return tokens.Contains(http.Headers.Authorization.ToString().Replace("Bearer ", "")) ? action() : Refuse("Unauthorized", "Unknown access token", 401);
            }
            IResult Verified(HttpRequest http, string id, Func<Verification, IResult> action) => Authorized(http, () =>
                verifications.TryGetValue(id, out var verification) ? action(verification) : Refuse("RequestNotFound", $"No request {id}", 404));

            var absher = app.MapGroup("/absher");
            absher.MapPost("/token", (AbsherTokenRequest request) =>
            {
                if (string.IsNullOrEmpty(request.ClientId))
                    return Refuse("InvalidClient", "A client id is needed");
                var token = Guid.NewGuid().ToString("N");
                lock (tokens)
                    tokens.Add(token);
                return Results.Json(new { accessToken = token, expiresIn = 3600 });
            });
            absher.MapPost("/verifications", (HttpRequest http, VerificationRequest request) => Authorized(http, () =>
            {
                if (string.IsNullOrEmpty(request.IdNumber))
                    return Refuse("InvalidIdNumber", "An id number is needed");
                var verification = new Verification { RequestId = Guid.NewGuid().ToString("N")[..12], IdNumber = request.IdNumber, Msisdn = request.Msisdn, Status = "Created" };
                verifications[verification.RequestId] = verification;
                return Results.Json(verification);
            }));
            absher.MapGet("/verifications/{id}", (HttpRequest http, string id) => Verified(http, id, v => Results.Json(v)));
            absher.MapPost("/verifications/{id}/activation", (HttpRequest http, string id) => Verified(http, id, v =>
            {
                if (v.Status != "Created")
                    return Refuse("InvalidStatus", $"Request {id} is {v.Status}");
                v.Status = "Pending";
                return Results.Json(v);
            }));
            absher.MapPost("/verifications/{id}/{answer}", (string id, string answer) =>
            {
                if (!verifications.TryGetValue(id, out var v) || v.Status != "Pending" || answer != "approve" && answer != "reject")
                    return Refuse("RequestNotFound", $"No pending request {id}", 404);
                v.Status = answer == "approve" ? "Approved" : "Rejected";
                return Results.Json(v);
            });
        }
    }
}
