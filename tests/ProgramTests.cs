/*
 * Runs the built program as a child process against a one-shot loopback HTTP listener, then checks
 * its exit code and standard error for each canned reply. Run starts the listener, serves the body
 * from a background task and points the program at it through GETMAP_URL.
 */
using System.Diagnostics;
using System.Net;
using System.Text;
using Xunit;

public class ProgramTests
{
    // Runs the built program against a loopback server that answers its one request with body.
    static (int exit, string stderr) Run(string body)
    {
        using var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:9181/");
        server.Start();
        // The listener is started first so the program's request is not refused, and only the
        // first request gets an answer.
        _ = Task.Run(async () =>
        {
            var context = await server.GetContextAsync();
            await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
            context.Response.Close();
        });
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Program.dll")) { RedirectStandardError = true };
        start.Environment["GETMAP_URL"] = "http://127.0.0.1:9181/api/v1/getmap";
        using var program = Process.Start(start)!;
        // Standard error is read to the end before waiting, so a full pipe cannot stall the child.
        var stderr = program.StandardError.ReadToEnd();
        program.WaitForExit();
        return (program.ExitCode, stderr);
    }

    [Fact]
    public void Code0WithService30ExitsWithMinus100()
    {
        // 156 is -100 taken modulo 256, as an 8-bit exit status reports it.
        Assert.Equal((156, ""), Run("""{"code":0,"message":"ok","data":{"Service30":{"zoom":15}}}"""));
    }

    [Theory]
    [InlineData("""{"code":7,"message":"busy"}""", "NotSupportedException: JSON 不包含必须的 data 字段，7，busy")]
    [InlineData("null", "NotSupportedException: 返回结果不为 JSON")]
    [InlineData("""{"code":0,"data":{}}""", "KeyNotFoundException")]
    public void OtherRepliesEndWithAnException(string body, string error)
    {
        var (exit, stderr) = Run(body);
        Assert.NotEqual(156, exit);
        Assert.Contains(error, stderr);
    }
}
