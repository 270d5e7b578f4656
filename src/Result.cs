/// <summary>The map server's reply envelope.</summary>
internal class Result<T> where T : struct
{
    public int code { get; set; }
    public string? message { get; set; }
    public T? data { get; set; }
}
