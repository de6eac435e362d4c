// The BRANEVO library's example: sign in, list, search, estimate, then download and extract a stored asset.
// Run: ZENRAFEN_URL=http://127.0.0.1:5042 dotnet run --project examples/BranevoExample -- USER PASSWORD FOLDER
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BRANEVO.Endpoints;
using BRANEVO.Helpers;
using BRANEVO.Model.OrderV2;
using BRANEVO.Model.UP42Catalog;
using Newtonsoft.Json;

// The exit code is 2 for a wrong argument count, 1 for any exception caught below, and 0 on
// success or when there is nothing left to process.
if (args.Length != 3)
{
    Console.WriteLine("usage: BranevoExample USER PASSWORD FOLDER");
    return 2;
}
try
{
    // This single auth object is passed to every endpoint below, so all calls share one sign-in.
    var auth = new UP42AuthEndpoint(args[0], args[1]);
    string workspaceId = await auth.getWorkspaceId();
    Console.WriteLine($"Workspace: {workspaceId}");

    var catalog = new UP42CatalogEndpoint(auth);
    // If this list is empty, collections[0] below throws, and the catch turns that into exit code
    // 1.
    var collections = (await catalog.GetCollectionsV2()).content;
    Console.WriteLine("Archive collections:");
    foreach (var c in collections)
    {
        // First throws when a collection has no provider with the HOST role, which also ends the
        // run with code 1.
        Console.WriteLine($"  {c.name} ({c.title}), host {c.providers.First(p => p.roles.Contains("HOST")).name}, products: {string.Join(", ", c.dataProducts.Select(p => p.title))}");
    }

    var first = collections[0];
    // The search below is sent to this host provider by name.
    string host = first.providers.First(p => p.roles.Contains("HOST")).name;
    // The search spans from the start of 2000 to the end of today in UTC. Its area is the whole
    // globe as a ring closed by repeating its first corner, and at most 15 features come back.
    var search = new CatalogSearchInput
    {
        datetime = $"2000-01-01T00:00:00Z/{DateTime.UtcNow:yyyy-MM-dd}T23:59:59Z",
        intersects = new AOI { type = "Polygon", coordinates = [[[-180, -90], [180, -90], [180, 90], [-180, 90], [-180, -90]]] },
        collections = [first.name],
        limit = 15
    };
    var found = (await catalog.SearchCatalog(search, host)).features;
    Console.WriteLine($"Search of {first.name} on {host}: {found.Count} features");
    foreach (var f in found)
    {
        Console.WriteLine($"  {f.properties.id}  {f.properties.acquisitionDate:yyyy-MM-dd HH:mm}  cloud {f.properties.cloudCoverage}%");
    }
    // Without any feature there is nothing to order, so the run stops here with 0.
    if (found.Count == 0)
    {
        return 0;
    }

    // An order of the first result, its footprint as the AOI
    var orders = new UP42OrderEndpointsV2(auth);
    // The first data product of the collection is used both for the schema and for the order.
    var product = first.dataProducts[0];
    Console.WriteLine($"Schema of {product.title}: {JsonConvert.SerializeObject(await orders.GetProductSchema(product.id))}");
    // The first feature's footprint becomes the order's AOI, and its id goes into the params as an
    // anonymous object.
    var order = new OrderPayloadV2
    {
        dataProduct = product.id,
        displayName = $"Example order of {found[0].properties.id}",
        @params = new { id = found[0].properties.id },
        featureCollection = new FeatureCollection
        {
            type = "FeatureCollection",
            features = [new BRANEVO.Model.OrderV2.Feature { type = "Feature", geometry = new AOI { type = "Polygon", coordinates = found[0].geometry.coordinates } }]
        }
    };
    var estimate = await orders.EstimateOrder(order);
    Console.WriteLine($"Estimate for {found[0].properties.id}: {estimate.summary.totalCredits} credits, {estimate.summary.totalSize} {estimate.summary.unit}");

    var storage = new UP42StorageEndpoint(auth);
    // Pages count from "0", so this request gets the first 10 assets, printed as page 1.
    var assets = await storage.GetAssetsPaginated(new Dictionary<string, object> { { "page", "0" }, { "size", "10" }, { "workspaceId", workspaceId } });
    Console.WriteLine($"Stored assets (page 1 of {assets.totalPages}):");
    foreach (var a in assets.content)
    {
        Console.WriteLine($"  {a.name}  {a.createdAt:yyyy-MM-dd}  {a.size} bytes  {a.collectionName}");
    }
    // Without any asset there is nothing to download, so the run stops here with 0.
    if (assets.content.Count == 0)
    {
        return 0;
    }

    // The first asset: a .zip stays one, any other name is a gzipped tar saved as .tgz
    var asset = assets.content[0];
    // The name check is case-sensitive. "scene.zip" keeps its name, while "scene" and "SCENE.ZIP"
    // are saved with .tgz added.
    string file = Path.Combine(Path.GetFullPath(args[2]), asset.name.EndsWith(".zip") ? asset.name : asset.name + ".tgz");
    // The folder is created so the download has somewhere to write, and the ! only silences the
    // null warning on the directory name.
    Directory.CreateDirectory(Path.GetDirectoryName(file)!);
    var files = new ExampleFiles();
    // A download URL is fetched for the asset first, and the file is then fetched from that URL.
    await files.DownloadFile((await storage.DownloadStorageUrl(asset.id)).url, file);
    Console.WriteLine($"Downloaded {file}");
    await files.ExtractFiles(file);
    return 0;
}
catch (Exception e)
{
    Console.WriteLine($"Error: {e.Message}");
    return 1;
}

// The library's caller for downloads: prints what the download and the extraction did
class ExampleFiles : FileManagement
{
    /// <summary>
    /// This override prints nothing when a download completes.
    /// </summary>
    public override void ManageFileCallback(object sender, AsyncCompletedEventArgs e)
    {
    }

    /// <summary>
    /// This override prints nothing for download progress.
    /// </summary>
    public override void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
    {
    }

    public override Task AfterExtract(string targetFolder)
    {
        Console.WriteLine($"Extracted into {targetFolder}:");
        // Order sorts the paths so the listing comes out the same each run; each line shows the
        // path relative to the target folder and the size in bytes.
        foreach (var path in Directory.GetFiles(targetFolder, "*", SearchOption.AllDirectories).Order())
        {
            Console.WriteLine($"  {Path.GetRelativePath(targetFolder, path)}  {new FileInfo(path).Length} bytes");
        }
        // Nothing here awaits, so a task that has already completed is returned.
        return Task.CompletedTask;
    }
}
