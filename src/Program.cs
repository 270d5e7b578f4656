/*
 * Posts fixed map request parameters as JSON, unwraps the reply's data field, and copies its
 * Service30 object into a dictionary before exiting the process.
 */
using System.Net.Http.Json;
using System.Text.Json;

internal class Program
{
    private static async Task<JsonElement> Do(int apiType, Dictionary<string, object> pars)
    {
        // Serializes the dictionary as the body; GETMAP_URL, when set, replaces the default
        // endpoint.
        using var response = await HttpHolder.Http.PostAsJsonAsync(Environment.GetEnvironmentVariable("GETMAP_URL") ?? @"http://192.168.10.37:9081/api/v1/getmap", pars);
        // A JSON null reply becomes an exception here; non-JSON content throws from the
        // deserializer.
        var result = await JsonSerializer.DeserializeAsync<Result<JsonElement>>(await response.Content.ReadAsStreamAsync()) ?? throw new NotSupportedException("返回结果不为 JSON");

        // Only code zero counts as success; other codes throw with the server's code and message.
        if (result.code == 0)
        {
            return result.data!.Value;
        }
        else
        {
            throw new NotSupportedException(
                $"JSON 不包含必须的 data 字段，{result.code}，{result.message}"
            );
        }
    }

    public static async Task Main(string[] args)
    {
        var params_ = new Dictionary<string, object>
        {
            { @"coordtype", "wgs84" },
            { @"beditmap", "wh://MGA/VEC/QUANTUMLEVEL/map_cqt/cqt" },
            { @"degsec",0 },
            { @"Width",30000},
            { @"Height",30000},
            { @"imgWidth",25000},
            { @"imgHeight",25000},
            { @"lat",31.154917 },
            { @"lon",97.22458 },
            { @"bLight",1 },
            { @"bShadow",1 },
            { @"bmargin",0 },
            { @"bweather",1 },
            { @"bwater",1 },
            { @"btileonly",0 },
            { @"bzonezoom",0 },
            { @"bke",0 },
            { @"zoom",15},
        };
        var data = await Do(0, params_);

        var json = JsonDocument.Parse(data.GetRawText());
        // GetProperty throws KeyNotFoundException if the data object lacks Service30.
        var service30 = json.RootElement.GetProperty(@"Service30");

        var wgsMap = JsonSerializer.Deserialize<Dictionary<string, object>>(service30.GetRawText())!;
        // Disposed only after service30's text is copied, since its elements read the document's
        // buffers.
        json.Dispose();

        Environment.Exit(-100);
    }
}
