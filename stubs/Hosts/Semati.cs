// Stand-in for the national registry of mobile lines (Semati) and its identity app (Nafath),
// under /semati on the stand-in host: people with the numbers and SIM cards registered to them
// (from semati-data.json; POST /semati/persons adds one), their eligibility for another line, and
// identity requests. A request shows a random number; the person's answer in the identity app
// (POST /semati/nafath/{transId}/complete or /reject) is sent to the request's callback URL as a
// JWT carrying the transaction id and status. It speaks JSON; a refusal is 400, 401 or 404 with a code.
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace TorroRex.Stubs.Hosts
{
    public class Person
    {
        public string IdNumber { get; set; }
        public string Name { get; set; }
        public string Nationality { get; set; }
        public DateTime BirthDate { get; set; }
        public List<string> Numbers { get; set; } = new();
        public Dictionary<string, string> Sims { get; set; } = new();
    }

    public class SematiData
    {
        public int MaxLines { get; set; }
        public List<Person> Persons { get; set; } = new();
    }

    public record IdentityRequest(string TransId, string IdNumber, int Random, string CallbackUrl)
    {
        public string Status { get; set; } = "WAITING";
        public string Response { get; set; }
    }

    public record LineRequest(string IdNumber, string Msisdn, string IccId);

    public record NafathRequest(string IdNumber, string Ip, string CallbackUrl);

    public static class Semati
    {
        /// <summary>The key the identity app and the program share for the callback's token (Iam:CallbackKey).</summary>
        private static readonly byte[] SigningKey = Convert.FromHexString(Environment.GetEnvironmentVariable("IAM_CALLBACK_KEY") ?? "3F8A2C7D1E9B4056A1C3E5F7092B4D6F8A1C3E5D7092B4F6A8C1E3D5F7092B4D");

        private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        /// <summary>A signed JWT (HS256) of the claims.</summary>
        private static string Jwt(object claims)
        {
            var unsigned = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims));
            return unsigned + "." + Base64Url(HMACSHA256.HashData(SigningKey, Encoding.UTF8.GetBytes(unsigned)));
        }

        public static void MapSemati(this WebApplication app, SematiData data)
        {
            var requests = new System.Collections.Concurrent.ConcurrentDictionary<string, IdentityRequest>();
            var callbacks = new HttpClient();
            IResult Refuse(string code, string message, int status = 400) => Results.Json(new { code, message }, statusCode: status);
            Person Find(string idNumber) => data.Persons.FirstOrDefault(p => p.IdNumber == idNumber);
            object Info(Person p) => new { p.IdNumber, p.Name, p.Nationality, p.BirthDate, lines = p.Numbers.Count, data.MaxLines };
            IResult Eligible(string idNumber, Func<Person, IResult> action) => Find(idNumber) is not { } person ? Refuse("PersonNotFound", $"No person {idNumber}", 404)
                : person.Numbers.Count >= data.MaxLines ? Refuse("NotEligible", $"{idNumber} has {person.Numbers.Count} lines already") : action(person);

            var semati = app.MapGroup("/semati");
            semati.MapPost("/persons", (Person person) =>
            {
                data.Persons.RemoveAll(p => p.IdNumber == person.IdNumber);
                data.Persons.Add(person);
                return Results.Json(Info(person));
            });
            semati.MapPost("/eligibility", (LineRequest request) => Eligible(request.IdNumber, p => Results.Json(Info(p))));
            semati.MapGet("/numbers/{msisdn}", (string msisdn) => data.Persons.FirstOrDefault(p => p.Numbers.Contains(msisdn)) is { } person
                ? Results.Json(new { msisdn, person.IdNumber, person.Nationality }) : Refuse("NumberNotRegistered", $"{msisdn} is not registered", 404));
            semati.MapPost("/numbers", (LineRequest request) => data.Persons.Any(p => p.Numbers.Contains(request.Msisdn))
                ? Refuse("NumberRegistered", $"{request.Msisdn} is registered already")
                : Eligible(request.IdNumber, person =>
                {
                    person.Numbers.Add(request.Msisdn);
                    return Results.Json(Info(person));
                }));
            semati.MapPost("/sims", (LineRequest request) =>
            {
                if (Find(request.IdNumber) is not { } person || !person.Numbers.Contains(request.Msisdn))
                    return Refuse("NumberNotRegistered", $"{request.Msisdn} is not registered to {request.IdNumber}", 404);
                person.Sims[request.Msisdn] = request.IccId;
                return Results.Json(Info(person));
            });

            semati.MapPost("/nafath", (HttpRequest http, NafathRequest request) =>
            {
                if (!http.Headers.Authorization.ToString().StartsWith("Bearer "))
                    return Refuse("Unauthorized", "A bearer token is needed", 401);
                if (Find(request.IdNumber) == null)
                    return Refuse("PersonNotFound", $"No person {request.IdNumber}", 404);
                var identity = new IdentityRequest(Guid.NewGuid().ToString(), request.IdNumber, Random.Shared.Next(10, 100), request.CallbackUrl);
                requests[identity.TransId] = identity;
                return Results.Json(new { identity.TransId, identity.Random });
            });
            semati.MapPost("/nafath/{transId}/{answer}", async (string transId, string answer) =>
            {
                if (!requests.TryGetValue(transId, out var identity) || identity.Status != "WAITING" || answer != "complete" && answer != "reject")
                    return Refuse("RequestNotFound", $"No waiting request {transId}", 404);
                identity.Status = answer == "complete" ? "COMPLETED" : "REJECTED";
                identity.Response = Jwt(new { transId, status = identity.Status, nationalId = identity.IdNumber, iat = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
                if (identity.CallbackUrl != null)
                    try
                    {
                        await callbacks.PostAsJsonAsync(identity.CallbackUrl, new { response = identity.Response });
                    }
                    catch (HttpRequestException e)
                    {
                        app.Logger.LogWarning("Callback to {url} failed: {error}", identity.CallbackUrl, e.Message);
                    }
                return Results.Json(identity);
            });
        }
    }
}
