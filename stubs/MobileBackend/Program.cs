// Stand-in for the app's Azure Mobile backend: each table's rows kept in memory, served as JSON.
// Run: dotnet run --project stubs/MobileBackend -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var app = WebApplication.Create(args);
var tables = new ConcurrentDictionary<string, ConcurrentDictionary<string, JsonObject>>(StringComparer.OrdinalIgnoreCase);
ConcurrentDictionary<string, JsonObject> Table(string name) => tables.GetOrAdd(name, _ => new ConcurrentDictionary<string, JsonObject>());

app.MapGet("/tables/{name}", (string name) => Results.Ok(Table(name).Values));

app.MapPost("/tables/{name}", (string name, JsonObject row) =>
{
    string id = row["id"]?.GetValue<string>();
    if (string.IsNullOrEmpty(id))
    {
        id = Guid.NewGuid().ToString();
        row["id"] = id;
    }
    // An existing id is overwritten here; Azure Mobile Apps returns 409.
    Table(name)[id] = row;
    return Results.Ok(row);
});

app.MapDelete("/tables/{name}/{id}", (string name, string id) =>
    Table(name).TryRemove(id, out _) ? Results.Ok() : Results.NotFound());

app.Run();
