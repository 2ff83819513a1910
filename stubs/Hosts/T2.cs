// Stand-in for the T2 ad service, under /t2 on the stand-in host: a number's opt-in to ads is
// kept in memory with one reference, the same on each call.
namespace TorroRex.Stubs.Hosts
{
    public static class T2
    {
        public record AdsRequest(string Msisdn);

        public static void MapT2(this WebApplication app)
        {
            var optIns = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
            app.MapPost("/t2/ads", (AdsRequest request) => string.IsNullOrEmpty(request.Msisdn)
                ? Results.Json(new { code = "InvalidNumber" }, statusCode: 400)
                : Results.Json(new { msisdn = request.Msisdn, enabled = true, referenceId = optIns.GetOrAdd(request.Msisdn, _ => "T2-" + Guid.NewGuid().ToString("N")[..8]) }));
        }
    }
}
