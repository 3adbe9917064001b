/*
 * Exercises the logic, maths, timer, pose and logging blocks through one pattern. Wire.Feed
 * connects a fresh Interface's outputs to chosen inputs, the test writes values there, calls
 * activate, and reads outputs through Wire.D or Wire.P. Blocks are also chained by connecting one
 * block's output straight to another's input, as the packing and pose tests do. Timer tests rely
 * on real sleeps measured against their configured delays, and the logging tests read back the
 * files the blocks write, then remove them.
 */
using System;
using System.IO;
using Selnovia;
using Selnovia.Modules.DiscreteLogic;
using Selnovia.Modules.Mathematics;
using Selnovia.Modules.UserUtilities;
using Selnovia.Modules.Debug;
using Xunit;

/// <summary>Wiring as a generated program does it: an Interface's outputs feed a module's inputs.</summary>
static class Wire
{
    /// <summary>
    /// The Interface gets one output per listed input, and output k drives input inputs[k]. So
    /// Feed(m, 0, 3) writes through outputs 0 and 1 to inputs 0 and 3.
    /// </summary>
    public static Interface Feed(SlotModule m, params int[] inputs)
    {
        var s = new Interface();
        s.configure(inputs.Length);
        for (int k = 0; k < inputs.Length; k++)
            m.connectInput(inputs[k], s, k);
        return s;
    }
    /// <summary>
    /// Reads any CVar output as a double, so booleans come back as 0 or 1.
    /// </summary>
    public static double D(SlotModule m, int output) { return ((CVar)m.readOutput(output)).ToDouble(); }
    public static SixDOF P(SlotModule m, int output) { return (SixDOF)m.readOutput(output); }
}

public class ModulesTests
{
    [Fact]
    public void M1_GateMuxBitPackingAndEdge()
    {
        var and = new DiscreteAND();
        var a = Wire.Feed(and, 0, 1);
        a.writeOutput(0, new CBool(true)); a.writeOutput(1, new CBool(true));
        and.activate();
        Assert.True(((CVar)and.readOutput(0)).ToBool());

        // With input 0 true and input 1 false, the published value is input 3's 9, not input 2's
        // 7.
        var mux = new Discrete41MUX();
        var m = Wire.Feed(mux, 0, 1, 2, 3);
        m.writeOutput(0, new CBool(true)); m.writeOutput(1, new CBool(false));
        m.writeOutput(2, new CDouble(7)); m.writeOutput(3, new CDouble(9));
        mux.activate();
        Assert.Equal(9, Wire.D(mux, 0));

        var pack = new DiscreteBoolToInt16();
        // Only inputs 0 and 3 are driven, bits worth 1 and 8, so the packed value is 9.
        var bits = Wire.Feed(pack, 0, 3);
        bits.writeOutput(0, new CBool(true)); bits.writeOutput(1, new CBool(true));
        var unpack = new DiscreteInt16ToBool();
        // Unpack reads the packer's output directly, so pack must activate first for unpack to see
        // 9.
        unpack.connectInput(0, pack, 0);
        pack.activate(); unpack.activate();
        Assert.Equal(9, Wire.D(pack, 0));
        // 9 unpacks into bits 0..3 as 1, 0, 0, 1.
        Assert.Equal(new double[] { 1, 0, 0, 1 }, new[] { Wire.D(unpack, 0), Wire.D(unpack, 1), Wire.D(unpack, 2), Wire.D(unpack, 3) });

        var edge = new RisingEdgeDetector();
        var e = Wire.Feed(edge, 0);
        e.writeOutput(0, new CDouble(0)); edge.activate();
        e.writeOutput(0, new CDouble(1)); edge.activate();
        // The change from 0 to 1 gives 1; a further activate with the input still 1 gives 0, so
        // only the transition counts.
        Assert.Equal(1, Wire.D(edge, 0));
        edge.activate();
        Assert.Equal(0, Wire.D(edge, 0));
    }

    [Fact]
    public void M1_M4_ShortReadsGiveTheCurrentValueBetweenWrites()
    {
        var and = new DiscreteAND();
        var a = Wire.Feed(and, 0, 1);
        a.writeOutput(0, new CBool(true)); a.writeOutput(1, new CBool(true));
        // A second activate with no new writes must still give true, from the value the source
        // still holds.
        and.activate(); and.activate();
        Assert.True(((CVar)and.readOutput(0)).ToBool());

        var memory = new CVarMemory();
        var m = Wire.Feed(memory, 0, 1, 2, 3); // trigger and value of channels 0 and 1
        m.writeOutput(0, new CBool(true)); m.writeOutput(1, new CDouble(7)); memory.activate();
        m.writeOutput(2, new CBool(true)); m.writeOutput(3, new CDouble(8)); memory.activate();
        // Only trigger 0 is rewritten and its value input still holds 7, so channel 0 stays 7 and
        // channel 1 keeps 8.
        m.writeOutput(0, new CBool(true)); memory.activate();
        Assert.Equal(new double[] { 7, 8 }, new[] { Wire.D(memory, 0), Wire.D(memory, 1) });
    }

    [Fact]
    public void M2_FourOperationsDivideByZeroFlagAndAbsoluteValue()
    {
        var add = new Addition(); var sub = new Subtraction(); var mul = new Multiplication(); var div = new Division();
        foreach (SlotModule op in new SlotModule[] { add, sub, mul, div })
        {
            var s = Wire.Feed(op, 0, 1);
            s.writeOutput(0, new CDouble(12)); s.writeOutput(1, new CDouble(3));
            op.activate();
        }
        // 12 and 3 give 15, 9, 36 and 4; Division's output 1 is its divide-by-zero flag, false
        // here.
        Assert.Equal(new double[] { 15, 9, 36, 4 }, new[] { Wire.D(add, 0), Wire.D(sub, 0), Wire.D(mul, 0), Wire.D(div, 0) });
        Assert.False(((CVar)div.readOutput(1)).ToBool());

        var zero = new Division();
        var z = Wire.Feed(zero, 0, 1);
        z.writeOutput(0, new CDouble(12)); z.writeOutput(1, new CDouble(0));
        zero.activate();
        // 12 / 0 publishes 0 and raises the flag.
        Assert.Equal(0, Wire.D(zero, 0));
        Assert.True(((CVar)zero.readOutput(1)).ToBool());

        var abs = new AbsoluteValue();
        Wire.Feed(abs, 0).writeOutput(0, new CDouble(-2.5));
        abs.activate();
        Assert.Equal(2.5, Wire.D(abs, 0));
        Assert.Equal(0, Wire.D(abs, 1)); // an unconnected input publishes a CVar 0
    }

    [Fact]
    public void M2_DivisionWithNoReadableInputPublishesZero()
    {
        var div = new Division();
        // With only input 0 connected, the output is the dividend, 5.
        Wire.Feed(div, 0).writeOutput(0, new CDouble(5));
        div.activate();
        Assert.Equal(5, Wire.D(div, 0));
        // Once input 0 is disconnected too, no input can be read and the output falls to 0.
        div.disconnectInput(0);
        div.activate();
        Assert.Equal(0, Wire.D(div, 0));
    }

    [Fact]
    public void M3_EachTimerHoldsForItsDelay()
    {
        var on = new OnDelay(); on.configure(0.05, 1, 1, 1);
        var off = new OffDelay(); off.configure(0.05, 1, 1, 1);
        var son = Wire.Feed(on, 0); var soff = Wire.Feed(off, 0);
        son.writeOutput(0, new CBool(true)); on.activate();
        soff.writeOutput(0, new CBool(true)); off.activate();
        // Right after the first true, OnDelay still publishes 0 while OffDelay publishes 1 at
        // once.
        Assert.Equal(0, Wire.D(on, 0));
        Assert.Equal(1, Wire.D(off, 0));
        soff.writeOutput(0, new CBool(false)); off.activate();
        // The false has only just arrived, so OffDelay holds 1 until its delay runs out.
        Assert.Equal(1, Wire.D(off, 0));
        // 80 ms exceeds the 0.05 s delay configured above, so both delays have run out by the next
        // activate.
        System.Threading.Thread.Sleep(80);
        son.writeOutput(0, new CBool(true)); on.activate();
        soff.writeOutput(0, new CBool(false)); off.activate();
        // OnDelay's input has stayed true past the delay, so it publishes 1; OffDelay's false has
        // also lasted past it, so it drops to 0.
        Assert.Equal(1, Wire.D(on, 0));
        Assert.Equal(0, Wire.D(off, 0));
    }

    [Fact]
    public void M3_SteadyTrueInputKeepsTimerOutputsAtOne()
    {
        // OnDelay gets a zero delay and OffDelay is left unconfigured; with a true input, each
        // must publish 1 on every cycle.
        var on = new OnDelay(); on.configure(0, 0, 0, 0);
        var off = new OffDelay();
        Wire.Feed(on, 0).writeOutput(0, new CBool(true));
        Wire.Feed(off, 0).writeOutput(0, new CBool(true));
        // The second cycle, with an unchanged input, must not reset either output.
        for (int cycle = 0; cycle < 2; cycle++) { on.activate(); off.activate(); }
        Assert.Equal(1, Wire.D(on, 0));
        Assert.Equal(1, Wire.D(off, 0));
    }

    [Fact]
    public void M4_JoinAndSplitAPose()
    {
        var join = new Join6DOF();
        var s = Wire.Feed(join, 0, 1, 2, 3, 4, 5);
        for (int k = 0; k < 6; k++) s.writeOutput(k, new CDouble(k + 1));
        var split = new Split6DOF();
        split.connectInput(0, join, 0);
        join.activate(); split.activate();
        // Inputs 0–5 carry 1–6, and the string shows input 3 as yaw, 4 as pitch and 5 as roll;
        // Split6DOF hands the values back in the same input order.
        Assert.Equal("X: 1 Y: 2 Z: 3 R: 6 P: 5 Yw: 4 ", Wire.P(join, 0).ToString());
        Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6 }, new[] { Wire.D(split, 0), Wire.D(split, 1), Wire.D(split, 2), Wire.D(split, 3), Wire.D(split, 4), Wire.D(split, 5) });
    }

    [Fact]
    public void M9_FileWriterWritesEachTextInputAsALine()
    {
        string path = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid() + ".log");
        try
        {
            var fw = new FileWriter();
            fw.configure(path);
            var s = Wire.Feed(fw, 0, 1);
            s.writeOutput(0, "motion text"); s.writeOutput(1, "wall text");
            fw.activate();
            // The same text is still on the inputs, but nothing new was written, so no further
            // lines appear.
            fw.activate(); // no new text: no lines
            fw.cleanUp();
            var lines = File.ReadAllLines(path);
            // The text lines follow an appending header, one line per input in input order.
            Assert.Equal(new[] { "motion text", "wall text" }, new[] { lines[lines.Length - 2], lines[lines.Length - 1] });
            Assert.StartsWith("Log file appending", lines[lines.Length - 3]);
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void M9_NewLogFilesStartWithTheCreatedHeader()
    {
        string dir = Path.Combine(Path.GetTempPath(), "logs-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        // Records whether debug.log already existed, so finally deletes it only when this test
        // created it.
        bool hadDefault = File.Exists("debug.log");
        try
        {
            // FileWriter is configured and closed with no input, so its file holds only the
            // header.
            var fw = new FileWriter(); fw.configure(Path.Combine(dir, "fw.log")); fw.cleanUp();
            var dc = new DisplayCVar(); dc.configure("flag", Path.Combine(dir, "cvar.log"));
            Wire.Feed(dc, 0).writeOutput(0, new CBool(true));
            dc.activate(); dc.cleanUp();
            var ds = new DisplaySixDOF(); ds.configure("pose", Path.Combine(dir, "pose.log"));
            Wire.Feed(ds, 0).writeOutput(0, new SixDOF(1, 2, 0, 0, 0, 3));
            ds.activate(); ds.cleanUp();
            foreach (var f in new[] { "fw.log", "cvar.log", "pose.log" })
                Assert.StartsWith("Log file created", File.ReadAllLines(Path.Combine(dir, f))[0]);
            // A DisplayCVar line is its configured name, a space and the value.
            Assert.Equal("flag True", File.ReadAllLines(Path.Combine(dir, "cvar.log"))[1]);
            // SixDOF(1, 2, 0, 0, 0, 3) prints its last argument as Yaw.
            Assert.Equal("pose X:1 Y:2 Z:0 Roll:0 Pitch:0 Yaw:3", File.ReadAllLines(Path.Combine(dir, "pose.log"))[1]);
        }
        finally
        {
            Directory.Delete(dir, true);
            if (!hadDefault) File.Delete("debug.log"); // the display blocks open debug.log in their constructors
        }
    }

    [Fact]
    public void M9_SixDOFCreatorCountsWithoutConfigure()
    {
        var creator = new SixDOFCreator();
        creator.activate();
        // Without configure, one activate still publishes an empty pose.
        Assert.True(Wire.P(creator, 0).isEmpty());
    }

    [Fact]
    public void M9_DisplayBlocksLogToDebugLogWithoutConfigure()
    {
        bool hadDefault = File.Exists("debug.log");
        try
        {
            var dc = new DisplayCVar();
            Wire.Feed(dc, 0).writeOutput(0, new CBool(true));
            dc.activate(); dc.cleanUp();
            var ds = new DisplaySixDOF();
            Wire.Feed(ds, 0).writeOutput(0, new SixDOF(1, 2, 0, 0, 0, 3));
            ds.activate(); ds.cleanUp();
            var lines = File.ReadAllLines("debug.log");
            // With no configure the name is empty, so each line starts with the space that
            // separates name from value.
            Assert.Equal(new[] { " True", " X:1 Y:2 Z:0 Roll:0 Pitch:0 Yaw:3" }, new[] { lines[lines.Length - 2], lines[lines.Length - 1] });
        }
        finally { if (!hadDefault) File.Delete("debug.log"); }
    }
}
