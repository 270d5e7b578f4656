// Stand-in for the map server, which is not to be had here. It answers POST /api/v1/getmap with
// the request's own map fields under data.Service30, or a non-zero code when one is missing.
using System.Text.Json;

var app = WebApplication.Create(args);
app.MapPost("/api/v1/getmap", (Dictionary<string, JsonElement> request) =>
{
    string[] fields = ["lat", "lon", "zoom", "Width", "Height", "imgWidth", "imgHeight", "beditmap"];
    var missing = fields.FirstOrDefault(f => !request.ContainsKey(f));
    return missing is null
        ? Results.Json(new { code = 0, message = "ok", data = new Dictionary<string, object> { ["Service30"] = fields.ToDictionary(f => f, f => request[f]) } })
        : Results.Json(new { code = 1, message = $"missing {missing}" });
});
app.Run(app.Configuration["urls"] ?? "http://127.0.0.1:9081");
