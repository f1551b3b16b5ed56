// Stand-in for the game's web API (player detail get and set, banners) and the country look-up.
// Listens on 127.0.0.1 only; players live in memory for the server's life.
// Usage: dotnet run --project stubs/GameServer -- [--port 5080] [--country ID] [--banner URL IMGURL]...
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

int port = 5080;
string country = "ID";
var banners = new List<object>();
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port") port = int.Parse(args[++i]);
    else if (args[i] == "--country") country = args[++i];
    else if (args[i] == "--banner") { banners.Add(new { url = args[i + 1], imgurl = args[i + 2] }); i += 2; }
}

var players = new ConcurrentDictionary<string, Dictionary<string, string>>();
var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
var app = builder.Build();
app.Urls.Add("http://127.0.0.1:" + port);

app.MapPost("/API/player/getplayerdetail.php", async (HttpRequest req) =>
{
    var form = await req.ReadFormAsync();
    if (players.TryGetValue(form["userid"].ToString(), out var p))
        return Results.Text(JsonSerializer.Serialize(new { result = 1, data = p }), "application/json");
    return Results.Text("{\"result\":0}", "application/json");
});
app.MapPost("/API/player/setplayerdetail.php", async (HttpRequest req) =>
{
    var form = await req.ReadFormAsync();
    string id = form["userid"].ToString();
    if (string.IsNullOrEmpty(id))
        return Results.Text("{\"result\":0}", "application/json");
    players[id] = form.ToDictionary(f => f.Key, f => f.Value.ToString());
    return Results.Text("{\"result\":1}", "application/json");
});
app.MapPost("/API/banner/getbanner.php", () => banners.Count == 0
    ? Results.Text("{\"result\":0}", "application/json")
    : Results.Text(JsonSerializer.Serialize(new { result = 1, data = banners }), "application/json"));
app.MapGet("/json/", () => Results.Text(JsonSerializer.Serialize(new { status = "success", countryCode = country }), "application/json"));

Console.WriteLine("GameServer listening on http://127.0.0.1:" + port);
app.Run();
