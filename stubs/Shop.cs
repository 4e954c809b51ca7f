// Stand-in for the WooCommerce shop's REST API: takes the stock of a product variation that the
// service sends (PUT products/{id}/variations/{variation id}), keeps it, and answers GET with it.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

/// <summary>
/// Answers PUT and GET for variation paths from an in-memory dictionary keyed by URL path, one
/// request at a time.
/// </summary>
static class Shop
{
    static readonly Dictionary<string, JsonNode> Variations = new();

    public static void Start(string baseUrl, string consumerKey, string consumerSecret)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        string credentials = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(consumerKey + ":" + consumerSecret));
        new Thread(() => { while (true) Answer(listener.GetContext(), credentials); }).Start();
    }

    static void Answer(HttpListenerContext context, string credentials)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath;
        JsonNode variation = null;
        int status = 200;
        try
        {
            if (request.Headers["Authorization"] != credentials)
                status = 401;
            else if (!Regex.IsMatch(path, @"/products/\d+/variations/\d+$"))
                status = 404;
            else if (request.HttpMethod == "PUT")
            {
                variation = JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd());
                variation["id"] = int.Parse(path.Split('/').Last());
                // Replaces the whole variation, unlike WooCommerce, which updates only the fields
                // sent.
                Variations[path] = variation;
                Console.WriteLine($"shop: PUT {path} stock_quantity={variation["stock_quantity"]}");
            }
            else if (!Variations.TryGetValue(path, out variation))
                status = 404;
        }
        catch (Exception)
        {
            status = 400;
        }
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(variation?.ToJsonString() ?? "{\"code\":" + status + "}"));
        context.Response.Close();
    }
}
