/*
 * Checks the image blocks on tiny synthetic images whose pixel values make each expected output
 * easy to work out by hand. Make builds an image from a function, and Run gives each input its own
 * Interface through Wire.Feed, activates the block once and returns output 0. At reads back one
 * pixel's scalar, and GuiTests also reuses Make.
 */
using System;
using System.Linq;
using Selnovia;
using Selnovia.Modules.Imaging;
using Xunit;

public class ImagingTests
{
    // A small 8-bit image whose every channel at (x, y) holds f(x, y).
    internal static Image Make(int w, int h, int channels, Func<int, int, double> f)
    {
        // The depth is 8-bit, so f should return values in 0..255.
        var img = new Image(w, h, ImageDepth.IPL_DEPTH_8U, channels);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                double v = f(x, y);
                img.setPixel(x, y, new Pixel(v, v, v));
            }
        return img;
    }

    /// <summary>
    /// Returns the whole scalar, so tests can check val0, val1 and val2 separately.
    /// </summary>
    internal static CvScalar At(Image img, int x, int y)
    {
        var p = new Pixel();
        img.getPixel(x, y, p);
        return p.Data;
    }

    // Feeds each image to the module's inputs, activates it once and returns output 0.
    internal static object Run(SlotModule module, params Image[] inputs)
    {
        // Each input gets its own Interface, so input i is fed by that Interface's output 0.
        for (int i = 0; i < inputs.Length; i++)
            Wire.Feed(module, i).writeOutput(0, inputs[i]);
        module.activate();
        return module.readOutput(0);
    }

    /// <summary>
    /// A 16×16 vertical step: columns 0–7 hold 0 and columns 8–15 hold 200, so the edge lies
    /// between x = 7 and x = 8.
    /// </summary>
    static Image Edge(int channels) => Make(16, 16, channels, (x, y) => x < 8 ? 0 : 200);

    [Fact]
    public void ThresholdTurnsPixelsAbove128White()
    {
        // The row holds 127, 128, 129 and 130; only 129 and 130 exceed 128, which gives 0, 0, 255,
        // 255.
        var output = (Image)Run(new CVThreshold(), Make(4, 1, 1, (x, y) => 127 + x));
        Assert.Equal(new double[] { 0, 0, 255, 255 }, new[] { 0, 1, 2, 3 }.Select(x => At(output, x, 0).val0));
    }

    [Theory]
    [InlineData(typeof(CVAND), 1, 1, 8)]
    [InlineData(typeof(CVOR), 3, 1, 14)]
    [InlineData(typeof(CVXOR), 1, 3, 6)]
    public void LogicCombinesBothInputsConvertingTheSecondToTheFirstsChannels(Type type, int ch1, int ch2, double expected)
    {
        // 12 is binary 1100 and 10 is 1010, so AND gives 1000 = 8, OR gives 1110 = 14 and XOR
        // gives 0110 = 6. Two cases mix channel counts, and the output must take ch1's count.
        var output = (Image)Run((SlotModule)Activator.CreateInstance(type), Make(4, 4, ch1, (x, y) => 12), Make(4, 4, ch2, (x, y) => 10));
        Assert.Equal(ch1, output.Channels);
        Assert.Equal(expected, At(output, 2, 2).val0);
    }

    [Fact]
    public void NotInvertsEveryBit()
    {
        // Inverting every bit of 200 in 8 bits gives 255 − 200 = 55.
        Assert.Equal(55, At((Image)Run(new CVNOT(), Make(2, 2, 1, (x, y) => 200)), 1, 1).val0);
    }

    [Fact]
    public void SobelScalesTheStrongestEdgeTo255()
    {
        var output = (Image)Run(new CVSobelEdge(), Edge(1));
        // x = 8 sits on the step and reaches the full 255; x = 3 is flat, so its gradient is 0.
        Assert.Equal(255, At(output, 8, 8).val0);
        Assert.Equal(0, At(output, 3, 8).val0);
    }

    [Fact]
    public void CannyFindsTheEdgeOfAColourImageOnOneChannel()
    {
        var output = (Image)Run(new CVCannyEdge(), Edge(3));
        Assert.Equal(1, output.Channels);
        // The edge may be marked in either column beside the step, so the larger of the two values
        // is checked.
        Assert.Equal(255, Math.Max(At(output, 7, 8).val0, At(output, 8, 8).val0));
        Assert.Equal(0, At(output, 3, 8).val0);
    }

    [Fact]
    public void LaplaceFiltersEachColourPlane()
    {
        var output = (Image)Run(new CVLaplace(), Edge(3));
        var edge = At(output, 8, 8);
        Assert.Equal(3, output.Channels);
        // All three planes hold the same values, so their responses at the step must agree.
        Assert.True(edge.val0 > 0 && edge.val1 == edge.val0 && edge.val2 == edge.val0);
        Assert.Equal(0, At(output, 3, 8).val2);
    }

    [Fact]
    public void FlipTurnsTheImageUpsideDown()
    {
        // Rows hold 0 and 100; after the flip, row 0 holds 100 and row 1 holds 0.
        var output = (Image)Run(new CVFlipImage(), Make(3, 2, 1, (x, y) => y * 100));
        Assert.Equal(100, At(output, 0, 0).val0);
        Assert.Equal(0, At(output, 0, 1).val0);
    }

    [Fact]
    public void ConvertRgbMakesGreyAndConvertGrayMakesColourOrPassesThrough()
    {
        var blue = new Image(1, 1, ImageDepth.IPL_DEPTH_8U, 3);
        blue.setPixel(0, 0, new Pixel(0, 0, 255));
        var grey = (Image)Run(new CVImageConvertRGB(), blue);
        Assert.Equal(1, grey.Channels);
        // Only the third component is 255, and 29 matches 255 × 0.114 = 29.07, the blue weight of
        // the common luma formula.
        Assert.Equal(29, At(grey, 0, 0).val0);

        var colour = (Image)Run(new CVImageConvertGray(), grey);
        Assert.Equal(3, colour.Channels);
        // The grey value reappears in the third component of the three-channel result.
        Assert.Equal(29, At(colour, 0, 0).val2);

        // An input that already has three channels comes back as the same object, not a copy.
        Assert.Same(blue, Run(new CVImageConvertGray(), blue));
    }

    [Fact]
    public void BufferKeepsItsOwnCopyOfTheFrame()
    {
        var input = Make(2, 2, 1, (x, y) => 50);
        var output = (Image)Run(new CVImageBuffer(), input);
        // The input is changed after the run, and the output must keep 50, so the block cannot be
        // publishing the input instance.
        input.setPixel(0, 0, new Pixel(9, 9, 9));
        Assert.NotSame(input, output);
        Assert.Equal(50, At(output, 0, 0).val0);
    }
}
