// Stand-in for the maker's update and crash-report server and for a data room, on this machine at
// the port the stand-in settings name (update.feed, website.crash, sds.share.url). Start:
// dotnet run --project stubs/server -- FOLDER. GET /update answers FOLDER/update.properties
// (revision=..., version=...); POST /crash saves the form field crashlog as a new file in FOLDER.
// POST /share saves the form's fields (path and the share's options) as key=value lines in a new
// file in FOLDER and answers the share's link; GET /share/ID answers that file's text.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
Directory.CreateDirectory(folder);
WebApplication app = WebApplication.Create();
app.Urls.Add("http://localhost:8517");

app.MapGet("/update", () => FileText("update.properties"));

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

app.MapPost("/share", async (HttpRequest request) =>
{
    IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : null;
    if (form == null || !form.ContainsKey("path"))
    {
        return Results.BadRequest();
    }
    long id = DateTime.Now.Ticks;
    await File.WriteAllLinesAsync(Path.Combine(folder, ShareFile(id)), form.Select(field => $"{field.Key}={field.Value}"));
    return Results.Text($"{request.Scheme}://{request.Host}/share/{id}");
});

app.MapGet("/share/{id:long}", (long id) => FileText(ShareFile(id)));

app.Run();

// The text of a file in FOLDER, or 404 when there is none.
IResult FileText(string name)
{
    string file = Path.Combine(folder, name);
    return File.Exists(file) ? Results.Text(File.ReadAllText(file)) : Results.NotFound();
}

static string ShareFile(long id) => $"share-{id}.properties";
