/// <summary>
/// Shares one HttpClient whose requests give up after one second.
/// </summary>
internal static class HttpHolder
{
    public static readonly HttpClient Http = new()
    {
        Timeout = TimeSpan.FromSeconds(1),
    };
}
