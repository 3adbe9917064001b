/*
 * Feeds frames through a connected Interface into two vision modules: LucasKanade tracks a moving
 * square's corners, and SaveJpeg writes numbered JPEG files whose size is read from the file
 * bytes.
 */
using System;
using System.IO;
using System.Linq;
using Selnovia;
using Selnovia.Modules.ComputerVision;
using Xunit;

public class ComputerVisionTests
{
    // A colour frame, black but for a white 16x16 square with its top left corner at (x, y).
    static Image Square(int x0, int y0) =>
        ImagingTests.Make(64, 64, 3, (x, y) => x >= x0 && x < x0 + 16 && y >= y0 && y < y0 + 16 ? 255 : 0);

    [Fact]
    public void LucasKanadeTracksTheCornersOfAMovingSquare()
    {
        var lk = new LucasKanade();
        var source = Wire.Feed(lk, 0);
        source.writeOutput(0, Square(20, 20));
        lk.activate();
        source.writeOutput(0, Square(23, 22));
        lk.activate();

        var newer = (CvPoint2D32f[])lk.readOutput(0);
        var older = (CvPoint2D32f[])lk.readOutput(1);
        // Slots whose older point is (0, 0) count as unused; a square has four corners, so four
        // tracked slots are expected.
        var tracked = Enumerable.Range(0, LucasKanade.maxPoints).Where(i => older[i].x != 0 || older[i].y != 0).ToList();
        Assert.Equal(4, tracked.Count);
        foreach (int i in tracked)
        {
            // The square moved from (20, 20) to (23, 22), so each corner should shift by about 3
            // in x and 2 in y.
            Assert.InRange(newer[i].x - older[i].x, 2.5, 3.5);
            Assert.InRange(newer[i].y - older[i].y, 1.5, 2.5);
        }
    }

    [Fact]
    public void SaveJpegWritesNumberedFilesOfTheFramesSize()
    {
        string dir = Path.Combine(Path.GetTempPath(), "savejpeg-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var save = new SaveJpeg();
            save.configure(Path.Combine(dir, "frame"));
            var source = Wire.Feed(save, 0);
            for (int i = 0; i < 2; i++)
            {
                source.writeOutput(0, ImagingTests.Make(40, 30, 3, (x, y) => x * 6));
                save.activate();
            }
            Assert.Equal(new[] { "frame_0.jpg", "frame_1.jpg" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal((40, 30), JpegSize(Path.Combine(dir, "frame_1.jpg")));
        }
        finally { Directory.Delete(dir, true); }
    }

    // Width and height from the JPEG's start-of-frame segment.
    static (int, int) JpegSize(string file)
    {
        byte[] b = File.ReadAllBytes(file);
        // After the FF D8 start marker, each segment is a marker pair and a big-endian length that
        // counts its own two bytes, so the next marker lies 2 + length on; the walk stops at the
        // baseline start-of-frame marker 0xC0.
        int i = 2;
        while (b[i + 1] != 0xC0) i += 2 + (b[i + 2] << 8 | b[i + 3]);
        // After marker and length come a precision byte, then height at i+5..i+6 and width at
        // i+7..i+8, returned as (width, height).
        return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
    }
}
