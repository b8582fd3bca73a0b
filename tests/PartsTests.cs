/*
 * Checks that the version attributes of two assemblies come out as stamped, and that the DeckLink
 * example prints the expected card, mode, capture and playback lines.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class PartsTests
{
    [Theory]
    [InlineData("FENROLIO.UtilsIL", "34.0.0.0", "34.1.1196.0", "34.1.0", "fenrolio")]
    [InlineData("FENROLIO.VLIntegration", "0.94.0.0", "0.94.50.25589", "0.94.50+gf563f1b382", "VL")]
    public void EachPartIsStampedFromItsThisAssembly(string name, string version, string fileVersion, string informationalVersion, string product)
    {
        // Loads by simple name, so the assembly must be resolvable from the test's load context.
        var assembly = Assembly.Load(name);
        Assert.Equal(version, assembly.GetName().Version.ToString());
        Assert.Equal(fileVersion, assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version);
        Assert.Equal(informationalVersion, assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion);
        Assert.Equal(product, assembly.GetCustomAttribute<AssemblyProductAttribute>().Product);
    }

    [Fact]
    public void DeckLinkExampleShowsTheCardAndLoopsItsFramesBack()
    {
        var printed = new StringWriter();
        var console = Console.Out;
        // Main writes to Console, so its output is caught in a StringWriter, and the old writer is
        // restored even if Main throws.
        Console.SetOut(printed);
        try { Program.Main(new[] { "7", "200" }); }
        finally { Console.SetOut(console); }
        // Dropping carriage returns lets the checks below use \n on every platform.
        var text = printed.ToString().Replace("\r", "");

        Assert.Contains("DeckLink Loopback, Loopback (stand-in), API version 0C000000", text);
        Assert.Contains("mode 720p60 bmdModeHD720p60 1280x720 60 fps", text);
        Assert.Contains("bmdModePAL: bmdDisplayModeSupported", text);
        Assert.Contains("bmdModeHD1080p30: bmdDisplayModeNotSupported", text);
        // Three completions: the first frame shown at once, plus the two scheduled frames.
        Assert.Equal(3, text.Split(new[] { "completed bmdOutputFrameCompleted" }, StringSplitOptions.None).Length - 1);
        // 829440 is 1440 row bytes times 576 rows, and each frame holds only its argument's value.
        Assert.Contains("captured 829440 bytes: 7\n", text);
        Assert.Contains("captured 829440 bytes: 200\n", text);
        Assert.Contains("playback stopped", text);
        Assert.Contains("2 buffers from the allocator", text);
    }
}
