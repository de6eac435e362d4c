// Stand-in for the imagery platform's web API: the routes the BRANEVO library calls, worked out over the JSON data in --data.
using System.Formats.Tar;
using System.Globalization;
using System.IO.Compression;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var dir = app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data");
T Load<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dir, name)), JsonSerializerOptions.Web)!;
var users = Load<List<User>>("users.json");
var collections = Load<List<Collection>>("collections.json");
var scenes = Load<Dictionary<string, List<Scene>>>("features.json")
    .SelectMany(kv => kv.Value.Select(s => (Collection: collections.First(c => c.Name == kv.Key), Scene: s))).ToList();
var assets = Load<List<Asset>>("assets.json");
var orders = new List<object>();
const string TokenPath = "/realms/public/protocol/openid-connect/token";

// Every route but the token and the download links needs a bearer token this server issued; errors go out as {"error":{"code","message"}}
app.Use(async (context, next) =>
{
    try
    {
        var path = context.Request.Path.Value!;
        if (path != TokenPath && !path.StartsWith("/download/"))
        {
            var header = context.Request.Headers.Authorization.ToString();
            var name = header.StartsWith("Bearer ") ? Tokens.Read(header[7..], "access") : null;
            context.Items["user"] = users.FirstOrDefault(u => u.Username == name) ?? throw new ApiError(401, "Missing, unknown or expired access token");
        }
        await next();
    }
    catch (ApiError e)
    {
        context.Response.StatusCode = e.Code;
        await context.Response.WriteAsJsonAsync(new { error = new { code = e.Code, message = e.Message } });
    }
});

User Caller(HttpContext context) => (User)context.Items["user"]!;

void Own(HttpContext context, string workspaceId)
{
    if (workspaceId != Caller(context).WorkspaceId)
    {
        throw new ApiError(403, $"You have no access to workspace {workspaceId}");
    }
}

app.MapPost(TokenPath, async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    string grant = form["grant_type"].ToString();
    var user = grant switch
    {
        "password" => users.FirstOrDefault(u => u.Username == form["username"] && u.Password == form["password"]),
        "refresh_token" => users.FirstOrDefault(u => u.Username == Tokens.Read(form["refresh_token"], "refresh")),
        _ => null
    };
    if (user == null)
    {
        var description = grant switch { "password" => "Invalid user credentials", "refresh_token" => "Invalid or expired refresh token", _ => $"Unsupported grant type {grant}" };
        return Results.Json(new { error = "invalid_grant", error_description = description }, statusCode: 401);
    }
    // Keycloak's token endpoint also returns expires_in and refresh_expires_in. This one sends
    // only the two tokens and their type, so expiry can be learnt only from the exp claim inside
    // each token.
    return Results.Json(new { access_token = Tokens.Issue("access", user.Username, 300), refresh_token = Tokens.Issue("refresh", user.Username, 1800), token_type = "Bearer" });
});

app.MapGet("/users/me", (HttpContext context) => new { data = new { id = Caller(context).WorkspaceId } });

app.MapGet("/v2/collections", (int? size, string? type) => new
{
    content = collections.Where(c => type == null || c.Type == type).OrderBy(c => c.Name, StringComparer.Ordinal).Take(size ?? 10)
        .Select(c => new { c.Name, c.Title, c.Type, c.Providers, dataProducts = c.DataProducts.Select(p => new { p.Id, p.Title }) })
});

// A page of at most 10 of the first `limit` matches; the next link's path says where the next page starts
object Search(string host, int start, SearchInput input, HttpRequest request)
{
    var dates = input.Datetime?.Split('/').Select(d => DateTimeOffset.Parse(d, CultureInfo.InvariantCulture)).ToArray();
    var aoi = input.Intersects == null ? null : Geo.Bbox(input.Intersects.Coordinates);
    var cloud = input.Query?.CloudCoverage;
    var found = scenes.Where(f => f.Collection.Host == host && (input.Collections == null || input.Collections.Contains(f.Collection.Name))
            && (dates == null || f.Scene.AcquisitionDate >= dates[0] && f.Scene.AcquisitionDate <= dates[1])
            && (aoi == null || Geo.Meets(aoi, f.Scene.Bbox))
            && (cloud == null || f.Scene.CloudCoverage <= cloud.Lte && f.Scene.CloudCoverage > cloud.Gt))
        .OrderByDescending(f => f.Scene.AcquisitionDate).ThenBy(f => f.Scene.Id).ToList();
    int end = Math.Min(found.Count, input.Limit);
    var page = found.Skip(start).Take(Math.Min(10, end - start)).ToList();
    var root = $"{request.Scheme}://{request.Host}";
    var links = new List<object> { new { rel = "self", href = root + request.Path } };
    if (start + page.Count < end)
    {
        links.Add(new { rel = "next", href = $"{root}/catalog/hosts/{host}/stac/search/from/{start + page.Count}" });
    }
    var features = page.Select(f => new
    {
        type = "Feature",
        geometry = new { type = "Polygon", coordinates = Geo.Ring(f.Scene.Bbox) },
        properties = new { f.Scene.Id, f.Scene.AcquisitionDate, collection = f.Collection.Name, providerName = f.Collection.Host, f.Scene.CloudCoverage }
    });
    return new { type = "FeatureCollection", features, links };
}

app.MapPost("/catalog/hosts/{host}/stac/search", (string host, SearchInput input, HttpRequest request) => Search(host, 0, input, request));
app.MapPost("/catalog/hosts/{host}/stac/search/from/{start:int}", Search);

// Every scene of the provider gets the same placeholder JPEG from the data folder, not a preview
// of that scene.
app.MapGet("/catalog/{provider}/image/{id}/quicklook", (string provider, string id) =>
    scenes.Any(f => f.Scene.Id == id && f.Collection.Host == provider)
        ? Results.File(File.ReadAllBytes(Path.Combine(dir, "blank.jpg")), "image/jpeg")
        : throw new ApiError(404, $"No quicklook for image {id} of {provider}"));

(Collection Collection, Product Product) FindProduct(string? id, int code)
{
    foreach (var collection in collections)
    {
        foreach (var product in collection.DataProducts.Where(p => p.Id == id))
        {
            return (collection, product);
        }
    }
    throw new ApiError(code, $"Unknown data product {id}");
}

app.MapGet("/orders/schema/{id}", (string id) => Results.Json(FindProduct(id, 404).Product.Schema));

// Credits and size of each AOI feature: the area where it overlaps the ordered image, times the data product's rates
(List<Priced> Results, List<object> Errors) Estimate(OrderPayload order)
{
    var (collection, product) = FindProduct(order.DataProduct, 400);
    string? imageId = order.Params.ValueKind == JsonValueKind.Object && order.Params.TryGetProperty("id", out var id) ? id.GetString() : null;
    var image = scenes.FirstOrDefault(f => f.Collection == collection && f.Scene.Id == imageId).Scene
        ?? throw new ApiError(400, $"Unknown image {imageId} in collection {collection.Name}");
    var results = new List<Priced>();
    var errors = new List<object>();
    var features = order.FeatureCollection?.Features ?? new List<OrderFeature>();
    for (int i = 0; i < features.Count; i++)
    {
        double km2 = features[i].Geometry == null ? 0 : Geo.OverlapKm2(Geo.Bbox(features[i].Geometry!.Coordinates), image.Bbox);
        if (km2 > 0)
        {
            results.Add(new Priced(i, (int)Math.Ceiling(km2 * product.CreditsPerKm2), "MB", Math.Round(km2 * product.MbPerKm2, 2)));
        }
        else
        {
            errors.Add(new { index = i, message = $"The AOI does not overlap image {imageId}", details = "" });
        }
    }
    return (results, errors);
}

app.MapPost("/v2/orders/estimate", (OrderPayload order) =>
{
    var (results, errors) = Estimate(order);
    return new { summary = new { totalCredits = results.Sum(r => r.Credits), totalSize = Math.Round(results.Sum(r => r.Size), 2), unit = "MB" }, results, errors };
});

app.MapPost("/v2/orders", (string workspaceId, OrderPayload order, HttpContext context) =>
{
    Own(context, workspaceId);
    var (results, errors) = Estimate(order);
    if (results.Count == 0)
    {
        throw new ApiError(400, "Nothing to order: the AOI does not overlap the image");
    }
    var placed = results.Select(r => new { index = r.Index, id = Guid.NewGuid().ToString() }).ToList();
    lock (orders)
    {
        orders.AddRange(placed.Select(o => new { o.id, workspaceId, order.DataProduct, order.DisplayName, order.Params, createdAt = DateTime.UtcNow }));
    }
    return new { results = placed, errors };
});

string ContentType(Asset asset) => asset.Name.EndsWith(".zip") ? "application/zip" : "application/gzip";

// The asset's archive, built from the data: a zip for a .zip name, else a gzipped tar, holding a placeholder for each listed file
byte[] Archive(Asset asset)
{
    var stream = new MemoryStream();
    // Each listed file holds the bytes of the data folder's blank file with the same extension,
    // not real product data.
    byte[] Placeholder(string file) => File.ReadAllBytes(Path.Combine(dir, "blank" + Path.GetExtension(file).ToLowerInvariant()));
    if (asset.Name.EndsWith(".zip"))
    {
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            foreach (var file in asset.Files)
            {
                var entry = zip.CreateEntry(file);
                entry.LastWriteTime = asset.CreatedAt;
                using (var entryStream = entry.Open())
                {
                    entryStream.Write(Placeholder(file));
                }
            }
        }
    }
    else
    {
        using (var gzip = new GZipStream(stream, CompressionLevel.Optimal, true))
        using (var tar = new TarWriter(gzip, TarEntryFormat.Ustar, true))
        {
            foreach (var file in asset.Files)
            {
                tar.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, file) { DataStream = new MemoryStream(Placeholder(file)), ModificationTime = asset.CreatedAt });
            }
        }
    }
    return stream.ToArray();
}

Asset Mine(HttpContext context, string id) =>
    assets.FirstOrDefault(a => a.Id == id && a.WorkspaceId == Caller(context).WorkspaceId) ?? throw new ApiError(404, $"Asset {id} not found");

app.MapGet("/v2/assets", (HttpContext context, int? page, int? size, string? workspaceId, DateTimeOffset? createdAfter, DateTimeOffset? createdBefore) =>
{
    var workspace = workspaceId ?? Caller(context).WorkspaceId;
    Own(context, workspace);
    var found = assets.Where(a => a.WorkspaceId == workspace && (createdAfter == null || a.CreatedAt >= createdAfter) && (createdBefore == null || a.CreatedAt <= createdBefore))
        .OrderByDescending(a => a.CreatedAt).ToList();
    int number = page ?? 0, count = size ?? 10;
    var content = found.Skip(number * count).Take(count).Select(a => new
    {
        a.Id, a.Name, a.CreatedAt, a.WorkspaceId, order = a.OrderId == null ? null : new { id = a.OrderId },
        a.Source, size = Archive(a).Length, contentType = ContentType(a), a.CollectionName, a.ProducerName
    });
    return new { content, pageable = new { pageNumber = number }, totalPages = (found.Count + count - 1) / count };
});

app.MapGet("/v2/assets/{id}", (string id, HttpContext context) =>
{
    var asset = Mine(context, id);
    return Results.File(Archive(asset), ContentType(asset));
});

// The link carries a signed, short-lived token in its path, so it works without a bearer token whatever query is put on it
app.MapPost("/v2/assets/{id}/download-url", (string id, HttpContext context) =>
    new { url = $"{context.Request.Scheme}://{context.Request.Host}/download/{Tokens.Issue("file", Mine(context, id).Id, 3600)}" });

app.MapGet("/download/{token}", (string token) =>
{
    var asset = assets.FirstOrDefault(a => a.Id == Tokens.Read(token, "file")) ?? throw new ApiError(403, "Unknown or expired download link");
    return Results.File(Archive(asset), ContentType(asset));
});

app.Run();
