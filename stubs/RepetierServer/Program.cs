// A stand-in for Repetier Server, which drives 3D printers and is not rebuilt here. It answers only
// what RepetierConnectionTest asks, on http://localhost:PORT:
//   dotnet run --project stubs/RepetierServer -- PORT APIKEY
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

string port = args[0];
string apiKey = args[1];

WebApplication app = WebApplication.CreateBuilder().Build();
app.Urls.Add($"http://localhost:{port}");

app.MapGet("/", () => "Repetier Server stand-in: no printers are driven here.");
app.MapGet("/printer/api/", (HttpRequest request) =>
    request.Query["apikey"] == apiKey ? Results.Json(Array.Empty<object>()) : Results.Unauthorized());

app.Run();
