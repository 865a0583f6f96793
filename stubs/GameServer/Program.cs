// Stand-in for the game's web server: the three endpoints ApiManager calls, answered from a data file (data.json).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class GameServer
{
    // Options: --urls ADDRESS (default http://127.0.0.1:5080), --data FILE (else GAME_SERVER_DATA, else data.json beside the program).
    public static void Main(string[] args)
    {
        IConfiguration cfg = new ConfigurationBuilder().AddCommandLine(args).Build();
        string data = cfg["data"] ?? Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data.json");
        Start(cfg["urls"] ?? "http://127.0.0.1:5080", data).WaitForShutdown();
    }

    // Builds and starts the server on url; the data file is read on every request.
    public static WebApplication Start(string url, string dataFile)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        WebApplication app = builder.Build();
        app.Urls.Add(url);
        Func<JsonNode> data = () => JsonNode.Parse(File.ReadAllText(dataFile));
        Func<string, string, JsonNode> account = (key, value) => data()["accounts"].AsArray().FirstOrDefault(a => value != null && (string)a[key] == value);

        app.MapPost("/walletConnectTest", (Body body) =>
        {
            JsonNode a = account("code", body.code);
            return a == null
                ? new JsonObject { ["success"] = false, ["accountId"] = "", ["message"] = "Unknown wallet code" }
                : new JsonObject { ["success"] = true, ["accountId"] = (string)a["accountId"], ["message"] = "" };
        });
        app.MapPost("/getAccountInfo", (Body body) =>
        {
            JsonNode a = account("accountId", body.accountId);
            if (a == null) return new JsonObject { ["success"] = false, ["message"] = "Unknown account" };
            JsonObject d = new JsonObject();
            foreach (string kind in new[] { "weapons", "armours", "helmets", "shields", "nfts" }) d[kind] = a[kind]?.DeepClone() ?? new JsonArray();
            d["accountId"] = (string)a["accountId"];
            d["username"] = (string)a["username"];
            return new JsonObject { ["success"] = true, ["data"] = d };
        });
        app.MapGet("/getMarketplaceLink", () => new JsonObject { ["link"] = (string)data()["marketplaceLink"], ["success"] = true });

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public class Body { public string code { get; set; } public string accountId { get; set; } }
}
