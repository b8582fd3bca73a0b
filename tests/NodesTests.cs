/*
 * Each test drives a Patch frame by frame with the construct, remove and hold bangs and checks the
 * spreads of Source, Sink and Split. xUnit builds a new NodesTests, and so a new Patch, for every
 * test, so no state carries over between tests.
 */
using FENROLIO.Examples;
using Xunit;

public class NodesTests
{
    private readonly Patch FPatch = new Patch();

    [Fact]
    public void SourceOutputsOneInstanceWhileValidAndRemoveWins()
    {
        // A remove in the same frame as a construct leaves Source with no slices.
        FPatch.RunFrame(true, true, false);
        Assert.Equal(0, FPatch.Source.FOut.SliceCount);

        FPatch.RunFrame(true, false, false);
        var made = FPatch.Source.FOut[0];
        Assert.NotNull(made);
        FPatch.RunFrame(false, false, false);
        Assert.Same(made, FPatch.Source.FOut[0]);

        FPatch.RunFrame(true, true, false);
        Assert.Equal(0, FPatch.Source.FOut.SliceCount);
    }

    [Fact]
    public void SinkPassesOnWithHoldAndKeepsWhatItHeldWithout()
    {
        FPatch.RunFrame(true, false, false);
        // Without hold, Sink has one slice but holds nothing yet.
        Assert.Null(FPatch.Sink.FOut[0]);

        FPatch.RunFrame(false, false, true);
        var held = FPatch.Sink.FOut[0];
        Assert.Same(FPatch.Source.FOut[0], held);

        FPatch.RunFrame(true, false, false);
        // A second construct gives Source a new object, while Sink keeps the one it held.
        Assert.NotSame(held, FPatch.Source.FOut[0]);
        Assert.Same(held, FPatch.Sink.FOut[0]);
    }

    [Fact]
    public void SplitCountsEveryFrameOnceTheObjectIsComposed()
    {
        FPatch.RunFrame(true, false, true);
        // The counts are zero in the frame the held object arrives and rise by one with each later
        // frame.
        Assert.Equal("0 0", FPatch.Counts());
        FPatch.RunFrame(false, false, false);
        FPatch.RunFrame(false, false, false);
        Assert.Equal("2 2", FPatch.Counts());
    }

    [Fact]
    public void EmptyOrNullInputEmptiesSinkAndSplit()
    {
        FPatch.RunFrame(true, false, true);
        // A null slice put into Source's output between frames must empty Sink and Split, just as
        // no slice at all does.
        FPatch.Source.FOut[0] = null;
        FPatch.RunFrame(false, false, true);
        Assert.Equal(0, FPatch.Sink.FOut.SliceCount);
        Assert.Equal("no object", FPatch.Counts());

        FPatch.RunFrame(true, false, true);
        FPatch.RunFrame(false, true, true);
        Assert.Equal(0, FPatch.Sink.FOut.SliceCount);
        Assert.Equal("no object", FPatch.Counts());
    }
}
