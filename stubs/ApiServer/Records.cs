// Stand-in for the imagery platform's web API: its data, the request bodies it reads, its tokens and its bounding-box geometry.
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

record User(string Username, string Password, string WorkspaceId);
record Provider(string Name, List<string> Roles);
record Product(string Id, string Title, double CreditsPerKm2, double MbPerKm2, JsonElement Schema);
record Collection(string Name, string Title, string Type, List<Provider> Providers, List<Product> DataProducts)
{
    public string Host => Providers.First(p => p.Roles.Contains("HOST")).Name;
}
// A catalog feature; its footprint is the box [west, south, east, north]
record Scene(string Id, DateTime AcquisitionDate, double CloudCoverage, double[] Bbox);
record Asset(string Id, string Name, string WorkspaceId, DateTime CreatedAt, string? OrderId, string Source, string CollectionName, string ProducerName, List<string> Files);

record Polygon(List<List<List<double>>> Coordinates);
record Range(double Lte, double Gt);
record SearchQuery(Range? CloudCoverage);
record SearchInput(string? Datetime, Polygon? Intersects, List<string>? Collections, int Limit, SearchQuery? Query);
record OrderFeature(Polygon? Geometry);
record OrderFeatures(List<OrderFeature>? Features);
record OrderPayload(string? DataProduct, string? DisplayName, JsonElement Params, OrderFeatures? FeatureCollection);
record Priced(int Index, int Credits, string Unit, double Size);

class ApiError(int code, string message) : Exception(message)
{
    public int Code => code;
}

// JWTs signed with HS256 by a key made at start, so only tokens of this run are taken
static class Tokens
{
    static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

    static string Sign(string text) => Base64Url.EncodeToString(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(text)));

    public static string Issue(string kind, string subject, int seconds)
    {
        string head = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(new { alg = "HS256", typ = "JWT" }));
        string body = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(new
        {
            sub = subject, kind, exp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + seconds, jti = Guid.NewGuid()
        }));
        return $"{head}.{body}.{Sign(head + "." + body)}";
    }

    // The subject of a token of that kind that this server signed and that has not expired, else null
    public static string? Read(string? token, string kind)
    {
        var parts = token?.Split('.');
        if (parts == null || parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
        {
            return null;
        }
        var body = JsonNode.Parse(Base64Url.DecodeFromChars(parts[1]))!;
        bool valid = (string?)body["kind"] == kind && (long)body["exp"]! > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return valid ? (string?)body["sub"] : null;
    }
}

static class Geo
{
    public static double[] Bbox(List<List<List<double>>> rings)
    {
        var points = rings.SelectMany(r => r).ToList();
        return [points.Min(p => p[0]), points.Min(p => p[1]), points.Max(p => p[0]), points.Max(p => p[1])];
    }

    public static bool Meets(double[] a, double[] b) => a[0] <= b[2] && b[0] <= a[2] && a[1] <= b[3] && b[1] <= a[3];

    public static double[][][] Ring(double[] b) => [[[b[0], b[1]], [b[2], b[1]], [b[2], b[3]], [b[0], b[3]], [b[0], b[1]]]];

    // Square kilometres where two boxes overlap, at the latitude of the overlap's middle
    public static double OverlapKm2(double[] a, double[] b)
    {
        double width = Math.Min(a[2], b[2]) - Math.Max(a[0], b[0]), height = Math.Min(a[3], b[3]) - Math.Max(a[1], b[1]);
        if (width <= 0 || height <= 0)
        {
            return 0;
        }
        double latitude = (Math.Max(a[1], b[1]) + height / 2) * Math.PI / 180;
        return width * 111.32 * Math.Cos(latitude) * height * 110.57;
    }
}
