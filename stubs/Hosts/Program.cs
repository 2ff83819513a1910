// Stand-ins for the outside systems the API calls, all on 127.0.0.1, keeping their state in
// memory: an HTTP host on port 5100 (and port 80, which the Etisal health check probes) with one
// path prefix per system (/huawei: the BSS, /etisal: trouble tickets, /t2: ads, /oto: delivery, /semati: line registry
// and identity app, /absher: identity verification,
// /hyperpay: card payments, /ding and /dtone: international top-up, /notes: promissory notes,
// /webook: events, /vimeo: videos, /alhilal: the partner club), a mail sink speaking SMTP on port 2525, and an SMS
// centre speaking SMPP on port 2775.
using TorroRex.Stubs.Hosts;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls("http://127.0.0.1:5100", "http://127.0.0.1:80");
builder.Services.AddSingleton<MailSink>();
builder.Services.AddHostedService(s => s.GetRequiredService<MailSink>());
builder.Services.AddSingleton<SmsCentre>();
builder.Services.AddHostedService(s => s.GetRequiredService<SmsCentre>());

var app = builder.Build();
T Seed<T>(string file) => System.Text.Json.JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)),
    new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });
app.MapBss(Seed<BssData>("bss-data.json"));
app.MapEtisal(Seed<List<TicketPath>>("etisal-data.json"));
app.MapT2();
app.MapOto(Seed<OtoData>("oto-data.json"));
app.MapSemati(Seed<SematiData>("semati-data.json"));
app.MapAbsher();
app.MapHyperPay();
var topUp = Seed<TopUpData>("topup-data.json");
app.MapTopUp("/ding", topUp);
app.MapTopUp("/dtone", topUp);
app.MapNotes();
app.MapPartners(Seed<PartnersData>("partners-data.json"));
app.MapGet("/mail/messages", (MailSink sink, string to) => sink.Messages.Where(m => to == null || m.To.Contains(to)));
app.MapGet("/sms/messages", (SmsCentre centre, string to) => centre.Messages.Where(m => to == null || m.To == to));
app.Run();
