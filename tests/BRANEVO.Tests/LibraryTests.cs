using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BRANEVO.Endpoints;
using BRANEVO.Helpers;
using BRANEVO.Model.OrderV2;
using BRANEVO.Model.UP42Catalog;
using Newtonsoft.Json.Linq;
using Xunit;
using OrderFeature = BRANEVO.Model.OrderV2.Feature;

#pragma warning disable SYSLIB0014 // WebClient is what the library hands its callbacks

namespace BRANEVO.Tests
{
    // The library's jobs against the stand-in and its data (stubs/ApiServer/data)
    public class LibraryTests : IClassFixture<StandIn>
    {
        private const string Ana = "ana@example.com";
        private const string AnaPassword = "orbit-ana-1";
        /// <summary>
        /// Must equal the WorkspaceId the server holds for this user: /users/me answers with it,
        /// and the order and storage routes refuse any other workspace with 403.
        /// </summary>
        private const string AnaWorkspace = "3f6c2a1e-8b4d-4c2a-9e71-5a0d2b7c4e10";
        private const string Ortho = "9c1f3a7e-aurora-ortho";
        private const string AllDates = "2000-01-01T00:00:00Z/2030-01-01T00:00:00Z";
        /// <summary>
        /// Spans the whole globe, so the server's bbox test lets every scene through and only
        /// dates, collection and cloud cut the results.
        /// </summary>
        private static readonly AOI World = Box(-180, -90, 180, 90);

        private static AOI Box(double w, double s, double e, double n)
        {
            // The ring repeats its first corner to close. The server's Geo.Bbox takes the min and
            // max over all points, so the box comes back as [w, s, e, n].
            return new AOI { type = "Polygon", coordinates = [[[w, s], [e, s], [e, n], [w, n], [w, s]]] };
        }

        private static CatalogSearchInput Search(AOI aoi, string dates, int cloud, int limit)
        {
            // Only the one collection is searched, and the cloud bound goes in as lte alone; the
            // server drops scenes above it and keeps at most limit matches.
            return new CatalogSearchInput
            {
                datetime = dates, intersects = aoi, collections = ["aurora-hd"], limit = limit,
                query = new searchQuery { cloudCoverage = new intParam { lte = cloud } }
            };
        }

        private static OrderPayloadV2 Order(string image, AOI aoi)
        {
            // The server's Estimate reads the image id from params.id and looks for that scene
            // only within the collection that holds the data product.
            return new OrderPayloadV2
            {
                dataProduct = Ortho, displayName = "Order of " + image, @params = new { id = image },
                featureCollection = new FeatureCollection { type = "FeatureCollection", features = [new OrderFeature { type = "Feature", geometry = aoi }] }
            };
        }

        private static UP42AuthEndpoint SignIn()
        {
            return new UP42AuthEndpoint(Ana, AnaPassword);
        }

        [Fact]
        public async Task SignInGivesTokenAndWorkspace()
        {
            var auth = SignIn();
            await auth.authClient.EnsureAccessTokenAsync();
            // A token just obtained must not be reported expired; the server issues access tokens
            // for 300 s.
            Assert.False(auth.authClient.IsTokenExpired(auth.authClient.accessToken));
            Assert.Equal(AnaWorkspace, await auth.getWorkspaceId());
        }

        [Fact]
        public async Task WrongPasswordShowsTheServersDescription()
        {
            var e = await Assert.ThrowsAsync<HttpRequestException>(() => new UP42AuthEndpoint(Ana, "wrong").authClient.EnsureAccessTokenAsync());
            // The message is the error_description of the server's 401 invalid_grant reply, not a
            // generic status text.
            Assert.Equal("Invalid user credentials", e.Message);
            Assert.Equal(HttpStatusCode.Unauthorized, e.StatusCode);
        }

        [Fact]
        public async Task ExpiredTokenIsRefreshed()
        {
            var signedIn = SignIn();
            await signedIn.authClient.EnsureAccessTokenAsync();
            // With a wrong password only the refresh grant can bring a new token
            var auth = new UP42AuthEndpoint(Ana, "wrong");
            auth.authClient.accessToken = "eyJhbGciOiJub25lIn0.eyJleHAiOjF9."; // {"alg":"none"}.{"exp":1}
            // Taken from a real sign-in, so the server verifies its signature and accepts it for
            // 1800 s.
            auth.authClient.refreshToken = signedIn.authClient.refreshToken;
            Assert.Equal(AnaWorkspace, await auth.getWorkspaceId());
            Assert.False(auth.authClient.IsTokenExpired(auth.authClient.accessToken));
            // A refresh token the server refuses: the password grant signs in again
            var again = SignIn();
            again.authClient.accessToken = "eyJhbGciOiJub25lIn0.eyJleHAiOjF9.";
            // It does not split into three dot-separated parts, so Tokens.Read gives null and the
            // server answers the refresh grant with 401.
            again.authClient.refreshToken = "no-such-token";
            Assert.Equal(AnaWorkspace, await again.getWorkspaceId());
        }

        [Fact]
        public async Task ArchiveCollectionsByNameWithHostAndProducts()
        {
            var collections = (await new UP42CatalogEndpoint(SignIn()).GetCollectionsV2()).content;
            // The server sorts collections by name with an ordinal comparison and caps the list at
            // the size parameter, or 10 if none is given, so this order is fixed.
            Assert.Equal(["aurora-hd", "lumen-mr", "vela-sar"], collections.Select(c => c.name));
            // The provider with the HOST role is the one whose name the search and quicklook
            // routes take as host or provider.
            Assert.Equal("skyhub", collections[2].providers.Single(p => p.roles.Contains("HOST")).name);
            Assert.Equal([Ortho, "2d8b6f41-aurora-raw"], collections[0].dataProducts.Select(p => p.id));
        }

        [Fact]
        public async Task SearchKeepsDatesAoiCollectionAndCloud()
        {
            var input = Search(Box(13.0, 52.2, 13.8, 52.8), "2019-01-01T00:00:00Z/2022-12-31T23:59:59Z", 40, 50);
            var result = await new UP42CatalogEndpoint(SignIn()).SearchCatalog(input, "orbisco");
            // Only these two scenes fall inside the box and the dates with cloud coverage at most
            // 40. Their order is the server's newest-first sort, with ties broken by id.
            Assert.Equal(["AHD-025", "AHD-089"], result.features.Select(f => f.properties.id));
        }

        [Theory]
        [InlineData(100, 25, 25)] // past one page of 10, cut at the limit
        [InlineData(20, 50, 26)] // 26 matches: stops when no next link is left
        [InlineData(100, 150, 100)] // 103 matches: at most 100 are asked for
        public async Task SearchFollowsNextLinksUpToTheLimit(int cloud, int limit, int expected)
        {
            // Example for limit 25: the server sends pages of 10 and 10, then Math.Min(10, 25 -
            // 20) = 5. Since 20 + 5 equals the end of 25, the last page carries no next link.
            var result = await new UP42CatalogEndpoint(SignIn()).SearchCatalog(Search(World, AllDates, cloud, limit), "orbisco");
            // Counting distinct ids as well as features shows that no page was fetched twice while
            // following the next links.
            Assert.Equal(expected, result.features.Select(f => f.properties.id).Distinct().Count());
            Assert.Equal(expected, result.features.Count);
        }

        [Fact]
        public async Task QuicklookIsAnImage()
        {
            var catalog = new UP42CatalogEndpoint(SignIn());
            var image = new MemoryStream();
            await (await catalog.GetPreviewImage("orbisco", "AHD-001")).CopyToAsync(image);
            Assert.True(image.Length > 2048);
            // A JPEG stream starts with the start-of-image marker FF D8.
            Assert.Equal([0xFF, 0xD8], image.ToArray().Take(2));
            // An error status is no image
            var e = await Assert.ThrowsAsync<Exception>(() => catalog.GetPreviewImage("orbisco", "NO-SUCH"));
            Assert.Contains("404", e.Message);
        }

        [Fact]
        public async Task OrderSchemaEstimateAndPlace()
        {
            var orders = new UP42OrderEndpointsV2(SignIn());
            Assert.Equal("Aurora HD ortho", (string)((JObject)await orders.GetProductSchema(Ortho))["title"]);
            // 0.1° by 0.05° inside the image, at 52.4°N: 37.53 km², at 20 credits and 7.5 MB a km²
            var order = Order("AHD-001", Box(13.4, 52.4, 13.5, 52.45));
            var estimate = await orders.EstimateOrder(order);
            // The overlap is measured at 52.425°, the middle of the 52.4–52.45 band, giving about
            // 37.529 km²; the ceiling of 37.529 × 20 = 750.58 is 751.
            Assert.Equal(751, estimate.summary.totalCredits);
            // 37.529 × 7.5 = 281.47 once rounded to two places.
            Assert.Equal(281.47, estimate.summary.totalSize);
            var placed = await orders.PlaceOrder(AnaWorkspace, order);
            // Each overlapping AOI feature becomes one placed order with a fresh GUID id.
            Assert.True(Guid.TryParse(Assert.Single(placed.results).id, out _));
            // A second area off the image is placed as an error
            order.featureCollection.features.Add(new OrderFeature { type = "Feature", geometry = Box(0, 0, 1, 1) });
            var partly = await orders.PlaceOrder(AnaWorkspace, order);
            Assert.Single(partly.results);
            // The server answers 400 only when no feature overlaps. Here feature 0 is placed
            // again, and feature 1, the 0–1° box, comes back as an error with its index.
            Assert.Equal(1, Assert.Single(partly.errors).index);
        }

        [Fact]
        public async Task ApiErrorMessageReachesTheCaller()
        {
            var orders = new UP42OrderEndpointsV2(SignIn());
            var get = await Assert.ThrowsAsync<HttpRequestException>(() => orders.GetProductSchema("no-such-product"));
            Assert.Equal("Unknown data product no-such-product", get.Message);
            var post = await Assert.ThrowsAsync<HttpRequestException>(() => orders.EstimateOrder(Order("LMR-001", World)));
            // LMR-001 is not in the product's collection, so the server rejects it with 400 before
            // any area is measured.
            Assert.Equal("Unknown image LMR-001 in collection aurora-hd", post.Message);
            Assert.Equal(HttpStatusCode.BadRequest, post.StatusCode);
        }

        [Fact]
        public async Task StoragePagesFiltersAndDownloads()
        {
            var storage = new UP42StorageEndpoint(SignIn());
            // Newest first between February and August: DIM_AHD_042.zip, then lumen_scene_004
            var page = await storage.GetAssetsPaginated(new Dictionary<string, object>
            {
                { "page", "1" }, { "size", "1" }, { "workspaceId", AnaWorkspace }, { "createdAfter", "2024-02-01T00:00:00Z" }, { "createdBefore", "2024-08-01T00:00:00Z" }
            });
            // The server counts pages from 0, so page 1 of size 1 skips the newest match; two
            // matches give (2 + 1 - 1) / 1 = 2 pages.
            Assert.Equal(1, page.pageable.pageNumber);
            Assert.Equal(2, page.totalPages);
            var asset = Assert.Single(page.content);
            Assert.Equal("lumen_scene_004", asset.name);
            var archive = new MemoryStream();
            await (await storage.DownloadAsset(asset.id)).CopyToAsync(archive);
            // The download link needs no token
            Assert.Equal(archive.ToArray(), await new HttpClient().GetByteArrayAsync((await storage.DownloadStorageUrl(asset.id)).url));
        }

        [Theory]
        [InlineData("a1c0e5f2-4b7d-4e21-9c3a-6d8f0b2e1a01", "DIM_AHD_017.zip", "DIM_AHD_017", "IMG_AHD_017_R1C1.TIF")] // a zip: into a folder named before the first dot
        [InlineData("c93b7a14-2e6f-4d58-8a1c-0f5e7b9d3c02", "lumen_scene_004.tgz", "", "lumen_scene_004/IMG_LMR_004.JP2")] // a tgz: into the archive's folder
        public async Task DownloadAndExtract(string id, string name, string folder, string image)
        {
            string dir = Directory.CreateTempSubdirectory().FullName, path = Path.Combine(dir, name);
            var files = new Files();
            await files.DownloadFile((await new UP42StorageEndpoint(SignIn()).DownloadStorageUrl(id)).url, path);
            await files.Progressed.Task.WaitAsync(TimeSpan.FromSeconds(30));
            Assert.Null(files.Completed.Error);
            Assert.Equal(path, files.CallbackPath);
            await files.ExtractFiles(path);
            // Path.Combine(dir, "") is dir itself, so the tgz case expects its contents straight
            // in the download folder, under the archive's own lumen_scene_004 folder.
            Assert.Equal(Path.Combine(dir, folder), files.Extracted);
            Assert.True(File.Exists(Path.Combine(files.Extracted, image)));
        }

        [Fact]
        public async Task CancelEndsTheDownload()
        {
            // A loopback responder that sends the headers, then a 100 KB body over about 8 s
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _ = Task.Run(async () =>
            {
                using var stream = (await listener.AcceptTcpClientAsync()).GetStream();
                // The declared Content-Length of 102400 keeps the client reading until all 100
                // chunks arrive, which leaves time to cancel.
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 102400\r\n\r\n"));
                for (int i = 0; i < 100; i++)
                {
                    await stream.WriteAsync(new byte[1024]);
                    await Task.Delay(80);
                }
            });
            var files = new Files();
            // Port 0 let the system pick a free port, read back from LocalEndpoint to build the
            // URL.
            var download = files.DownloadFile($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/a.zip", Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.zip"));
            // Cancelling only after the first progress report means a transfer already under way
            // is what gets stopped.
            await files.Progressed.Task.WaitAsync(TimeSpan.FromSeconds(30));
            files.CancelDownload();
            // The download must fail within 3 s, long before the last chunk at about 8 s;
            // WebClient reports a cancelled transfer as RequestCanceled.
            var error = await Assert.ThrowsAsync<WebException>(() => download.WaitAsync(TimeSpan.FromSeconds(3)));
            listener.Stop();
            Assert.Equal(WebExceptionStatus.RequestCanceled, error.Status);
            Assert.True(files.Completed.Cancelled);
            Assert.NotNull(files.Completed.Error);
        }
    }

    // The library's caller here, as the add-in's Storage is: keeps what the download and the extraction report
    public class Files : FileManagement
    {
        public AsyncCompletedEventArgs Completed;
        public string CallbackPath;
        public string Extracted;
        /// <summary>
        /// Completed on the first progress report; TrySetResult turns every later report into a
        /// no-op instead of throwing.
        /// </summary>
        public TaskCompletionSource Progressed = new TaskCompletionSource();

        public override void ManageFileCallback(object sender, AsyncCompletedEventArgs e)
        {
            // Copies DownloadPath from FileManagement when the transfer completes, so a test can
            // compare it with the path given to DownloadFile.
            CallbackPath = DownloadPath;
            Completed = e;
        }

        public override void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            Progressed.TrySetResult();
        }

        public override Task AfterExtract(string targetFolder)
        {
            // Keeps the folder the library chose for extraction, for DownloadAndExtract to check.
            Extracted = targetFolder;
            return Task.CompletedTask;
        }
    }
}
