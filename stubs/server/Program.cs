// Stand-in for the maker's update and crash-report server, on this machine at the port the stand-in
// settings name (update.feed, website.crash). Start: dotnet run --project stubs/server -- FOLDER.
// GET /update answers FOLDER/update.properties (revision=..., version=...); POST /crash saves the
// form field crashlog as a new file in FOLDER.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
Directory.CreateDirectory(folder);
WebApplication app = WebApplication.Create();
app.Urls.Add("http://localhost:8517");

app.MapGet("/update", () =>
{
    string feed = Path.Combine(folder, "update.properties");
    return File.Exists(feed) ? Results.Text(File.ReadAllText(feed)) : Results.NotFound();
});

app.MapPost("/crash", async (HttpRequest request) =>
{
    if (!request.HasFormContentType)
    {
        return Results.BadRequest();
    }
    string crashlog = (await request.ReadFormAsync())["crashlog"];
    if (crashlog == null)
    {
        return Results.BadRequest();
    }
    await File.WriteAllTextAsync(Path.Combine(folder, $"crash-{DateTime.Now.Ticks}.txt"), crashlog);
    return Results.Ok();
});

app.Run();
