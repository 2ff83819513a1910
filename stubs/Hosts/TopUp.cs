// Stand-ins for the two international top-up providers, under /ding and /dtone on the stand-in
// host, each with its own transactions over the same catalogue (topup-data.json): countries with
// their calling codes, regions and operators (known by the number's prefix), and products. A
// transaction is created, confirmed (submitted to the operator) and stays submitted until
// POST {prefix}/transactions/{id}/complete, a test's call standing for the operator's delivery.
// Also the promissory-note provider, under /notes: a note waits for the debtor until
// POST /notes/{id}/sign (a test's call) and can be cancelled before that. JSON; refusals are 400 or 404 with a code.
namespace TorroRex.Stubs.Hosts
{
    public record TopUpOperator(string Code, string Name, string Prefix);

    public record TopUpCountry(string Iso, string CallingCode, string Name, List<string> Regions, List<TopUpOperator> Operators);

    public record TopUpProduct(string Code, string Operator, string CountryIso, string Name, decimal Price, decimal ReceiveValue, string ReceiveCurrency, string Kind);

    public record TopUpData(List<TopUpCountry> Countries, List<TopUpProduct> Products);

    public record TransactionRequest(string ProductCode, string Number, string Reference);

    public class TopUpTransaction
    {
        public long Id { get; set; }
        public string ProductCode { get; set; }
        public string Number { get; set; }
        public string Reference { get; set; }
        public decimal Price { get; set; }
        public string Status { get; set; }
    }

    public record NoteRequest(string Reference, string IdNumber, decimal Amount, DateTime DueDate);

    public static class TopUp
    {
        private static IResult Refuse(string code, string message, int status = 400) => Results.Json(new { code, message }, statusCode: status);

        public static void MapTopUp(this WebApplication app, string prefix, TopUpData data)
        {
            var transactions = new List<TopUpTransaction>();
            (TopUpCountry Country, TopUpOperator Operator) Lookup(string number)
            {
                number = number?.TrimStart('+', '0') ?? "";
                var country = data.Countries.FirstOrDefault(c => number.StartsWith(c.CallingCode));
                return (country, country?.Operators.FirstOrDefault(o => number[country.CallingCode.Length..].StartsWith(o.Prefix)));
            }
            IResult Step(long id, string from, string to)
            {
                var t = transactions.FirstOrDefault(x => x.Id == id);
                if (t == null)
                    return Refuse("TransactionNotFound", $"No transaction {id}", 404);
                if (t.Status != from)
                    return Refuse("InvalidStatus", $"Transaction {id} is {t.Status}");
                t.Status = to;
                return Results.Json(t);
            }

            var provider = app.MapGroup(prefix);
            provider.MapGet("/lookup", (string number) => Lookup(number) is { Country: { } country } found
                ? Results.Json(new { number, countryIso = country.Iso, operators = found.Operator == null ? country.Operators : new List<TopUpOperator> { found.Operator } })
                : Refuse("UnknownNumber", $"No country for {number}"));
            provider.MapGet("/regions", (string countryIso) => data.Countries.FirstOrDefault(c => c.Iso == countryIso)?.Regions ?? new List<string>());
            provider.MapGet("/products", (string countryIso, string @operator, string kind) => data.Products
                .Where(p => (countryIso == null || p.CountryIso == countryIso) && (@operator == null || p.Operator == @operator) && (kind == null || p.Kind == kind)));
            provider.MapPost("/transactions", (TransactionRequest request) =>
            {
                var product = data.Products.FirstOrDefault(p => p.Code == request.ProductCode);
                if (product == null || Lookup(request.Number).Operator?.Code != product.Operator)
                    return Refuse("InvalidProduct", $"Product {request.ProductCode} is not for {request.Number}");
                lock (transactions)
                {
                    var t = new TopUpTransaction { Id = 9000001 + transactions.Count, ProductCode = product.Code, Number = request.Number, Reference = request.Reference, Price = product.Price, Status = "Created" };
                    transactions.Add(t);
                    return Results.Json(t);
                }
            });
            provider.MapGet("/transactions/{id:long}", (long id) => transactions.FirstOrDefault(t => t.Id == id) is { } t ? Results.Json(t) : Refuse("TransactionNotFound", $"No transaction {id}", 404));
            provider.MapPost("/transactions/{id:long}/confirm", (long id) => Step(id, "Created", "Submitted"));
            provider.MapPost("/transactions/{id:long}/complete", (long id) => Step(id, "Submitted", "Completed"));
        }

        public static void MapNotes(this WebApplication app)
        {
            var notes = new System.Collections.Concurrent.ConcurrentDictionary<string, Dictionary<string, object>>();
            IResult Move(string id, string to)
            {
                if (!notes.TryGetValue(id, out var note))
                    return Refuse("NoteNotFound", $"No note {id}", 404);
                if ((string)note["status"] != "Pending")
                    return Refuse("InvalidStatus", $"Note {id} is {note["status"]}");
                note["status"] = to;
                return Results.Json(note);
            }
            app.MapPost("/notes", (NoteRequest request) =>
            {
                if (request.Amount <= 0 || string.IsNullOrEmpty(request.IdNumber))
                    return Refuse("InvalidNote", "A note needs an amount and the debtor's id");
                var id = "PN" + Guid.NewGuid().ToString("N")[..10].ToUpperInvariant();
                return Results.Json(notes[id] = new Dictionary<string, object> { ["id"] = id, ["reference"] = request.Reference, ["amount"] = request.Amount, ["status"] = "Pending",
                    ["signUrl"] = $"http://127.0.0.1:5100/notes/{id}/sign" });
            });
            app.MapGet("/notes/{id}", (string id) => notes.TryGetValue(id, out var note) ? Results.Json(note) : Refuse("NoteNotFound", $"No note {id}", 404));
            app.MapPost("/notes/{id}/sign", (string id) => Move(id, "Signed"));
            app.MapPost("/notes/{id}/cancel", (string id) => Move(id, "Cancelled"));
        }
    }
}
