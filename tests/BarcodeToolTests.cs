/*
 * Runs the BarcodeTool program under mono, with its path taken from assembly metadata, and checks
 * the lines it prints for images in the data folder. Every run must write nothing to stderr and
 * exit with 0, and no argument, a missing file or a blank image must print nothing.
 */
using System.Diagnostics;
using System.Reflection;
using Xunit;

public class BarcodeToolTests
{
    static readonly string Exe = typeof(BarcodeToolTests).Assembly
        .GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "BarcodeTool").Value!;

    // Runs `mono BarcodeTool.exe ARGS` and returns the lines it printed; it must end cleanly.
    static string[] Run(params string[] args)
    {
        var start = new ProcessStartInfo("mono") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(Exe);
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        using var process = Process.Start(start)!;
        // Stderr is read in the background while stdout is drained, so neither pipe can fill up
        // and block the child process.
        var error = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal("", error.Result);
        Assert.Equal(0, process.ExitCode);
        // Empty entries are dropped, so empty output gives an empty array.
        return output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "data", name);

    [Fact]
    public void ImageWithOneCodePrintsIt() => Assert.Equal(["Hello-123"], Run(Data("one.png")));

    [Fact]
    public void ImageWithTwoCodesPrintsBoth() =>
        Assert.Equal(["5901234123457", "Hello-123"], Run(Data("two.png")).Order());

    [Fact]
    public void NoArgumentPrintsNothing() => Assert.Empty(Run());

    [Fact]
    public void MissingFilePrintsNothing() => Assert.Empty(Run(Data("missing.png")));

    [Fact]
    public void ImageWithoutBarcodePrintsNothing() => Assert.Empty(Run(Data("blank.png")));
}
