using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Selnovia;
using Selnovia.Devices.IO;
using Selnovia.Modules.GUI;
using Xunit;

// With no DISPLAY set (the README runs the tests under xvfb-run), the GUI tests get an Xvfb server on a free
// display. It is not stopped from here: Qt keeps its connection until the process ends, and Xvfb ends with it.
public sealed class XvfbDisplay
{
    public XvfbDisplay()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))) return;
        var xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -terminate -screen 0 1024x768x24 -nolisten tcp")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine());
    }
}

public class GuiTests : IClassFixture<XvfbDisplay>
{
    // Runs xdotool and returns what it prints, or null when it fails or takes over 10 s.
    static string XDo(string args)
    {
        using (var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            var output = p.StandardOutput.ReadToEndAsync();
            if (p.WaitForExit(10000)) return p.ExitCode == 0 ? output.Result : null;
            p.Kill();
            return null;
        }
    }

    // Reads until it reads expected, for up to 10 s, and returns the last value read.
    static T Poll<T>(Func<T> read, T expected)
    {
        var time = Stopwatch.StartNew();
        T value;
        while (!Equals(value = read(), expected) && time.ElapsedMilliseconds < 10000)
            Thread.Sleep(100);
        return value;
    }

    [Fact]
    public void DebugImageOutOpensAndUpdatesItsWindow()
    {
        var viewer = new DebugImageOut();
        try
        {
            viewer.configure("GuiTestsViewer", 1);
            var source = Wire.Feed(viewer, 0);
            foreach (int width in new[] { 160, 200 })
            {
                source.writeOutput(0, ImagingTests.Make(width, 150, 3, (x, y) => width));
                Thread.Sleep(30); // past the 0.02 s scan interval
                viewer.activate();
            }
            // The window takes the newest image's size.
            Func<string> size = () => string.Join(" ", (XDo("search --onlyvisible --name ^GuiTestsViewer$ getwindowgeometry --shell") ?? "")
                .Split('\n').Where(line => line.StartsWith("WIDTH") || line.StartsWith("HEIGHT")));
            Assert.Equal("WIDTH=200 HEIGHT=150", Poll(size, "WIDTH=200 HEIGHT=150"));
        }
        finally
        {
            viewer.cleanUp();
        }
        Assert.Null(XDo("search --onlyvisible --name ^GuiTestsViewer$"));
    }

    [Fact]
    public void SimpleLocalTeleOPPutsTheHeldKeysOnStickOne()
    {
        var teleop = new SimpleLocalTeleOP();
        try
        {
            // Stick 1 (forward, left), read after the 0.1 s scan interval.
            Func<(double, double)> stick = () =>
            {
                Thread.Sleep(110);
                teleop.activate();
                return (((CDouble)teleop.readOutput(0)).Data, ((CDouble)teleop.readOutput(1)).Data);
            };
            Assert.NotNull(XDo("search --sync --onlyvisible --name ^SimpleLocalTeleOP$ windowfocus --sync"));
            Assert.NotNull(XDo("keydown w keydown d"));
            try
            {
                Assert.Equal((1.0, -1.0), Poll(stick, (1.0, -1.0)));
            }
            finally
            {
                XDo("keyup w keyup d");
            }
            Assert.Equal((0.0, 0.0), Poll(stick, (0.0, 0.0)));
        }
        finally
        {
            teleop.cleanUp();
        }
    }
}
