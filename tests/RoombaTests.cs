using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selnovia;
using Selnovia.Devices.Robots;
using Stubs;
using Xunit;

/// <summary>A pty peer that answers each sensor request (142, id) with one packet in pieces, a short pause apart.</summary>
class PiecewiseDevice : PtyDevice
{
    readonly byte[] _packet; readonly int[] _pieces; int _last = -1;
    public PiecewiseDevice(byte[] packet, params int[] pieces) { _packet = packet; _pieces = pieces; }
    /// <summary>Above zero, the first answer stops for 750 ms before the piece that starts at this byte, past the drivers' 500 ms read timeout and inside their drain's.</summary>
    public int StallAfter;
    protected override void Received(byte b)
    {
        if (_last == 142)
        {
            for (int at = 0, k = 0; k < _pieces.Length; at += _pieces[k++]) { Thread.Sleep(at > 0 && at == StallAfter ? 750 : 20); Send(_packet.Skip(at).Take(_pieces[k]).ToArray()); }
            StallAfter = 0;
        }
        _last = b;
    }
}

/// <summary>
/// Feeds a position module, through delta(distance, angle), a quarter turn and then 0.1 m straight twice,
/// one scan each: its first running total ends 0.2 m along the new heading.
/// </summary>
static class TurnThenDrive
{
    public static void Check(SlotModule position, System.Action<double, double> delta)
    {
        foreach (var d in new[] { new[] { 0, System.Math.PI / 2 }, new[] { 0.1, 0 }, new[] { 0.1, 0 } })
        {
            delta(d[0], d[1]);
            Thread.Sleep(110); // past the 0.1 s scan period
            position.activate();
        }
        var total = (SixDOF)position.readOutput(2);
        Assert.Equal(0, total.X, 6); Assert.Equal(0.2, total.Y, 6); Assert.Equal(System.Math.PI / 2, total.Yaw, 6);
    }
}

/// <summary>The serial drivers' tests turn on their 500 ms read timeout, so they run alone, where load cannot shift them.</summary>
[CollectionDefinition("SerialTimeout", DisableParallelization = true)]
public class SerialTimeoutCollection { }

[Collection("SerialTimeout")]
public class RoombaTests
{
    /// <summary>A pty peer that records what is written to it and answers only with what a test hands to Answer.</summary>
    internal class Wire : PtyDevice
    {
        public readonly List<byte> Bytes = new List<byte>();
        protected override void Received(byte b) { lock (Bytes) Bytes.Add(b); }
        public void Answer(params byte[] data) { Send(data); }
        public byte[] WaitFor(int count, int tries = 100)
        {
            for (int i = 0; i < tries && Bytes.Count < count; i++) Thread.Sleep(20);
            lock (Bytes) return Bytes.ToArray();
        }
    }

    /// <summary>One scan of the driver, failed if it does not return; gives its milliseconds.</summary>
    static async Task<long> Scan(Roomba roomba)
    {
        var run = Task.Run(() => { var clock = Stopwatch.StartNew(); roomba.activate(); return clock.ElapsedMilliseconds; });
        Assert.True(await Task.WhenAny(run, Task.Delay(5000)) == run, "a scan hangs");
        return await run;
    }

    [Fact]
    public async Task ConfigureAndOneScanDecodeBumpWallCliffAndDistance()
    {
        // 13 mm travelled puts a 0x0D byte in the packet.
        using (var device = new RoombaDevice { BumpLeft = true, Wall = true, CliffFrontRight = true, Distance = 13 })
        {
            device.Start();
            var roomba = new Roomba();
            var bumper = new RoombaBumperSensor(roomba);
            var wall = new RoombaWallSensor(roomba);
            var cliff = new RoombaCliffSensor(roomba);
            var position = new RoombaRobotPosition2D(roomba);
            bumper.configure(0.05, 0, -2);
            cliff.configure(0.05, 2, -2);
            roomba.configure(device.Path, 57600, 0.05);
            Assert.Equal(RoombaDevice.Modes.Full, device.Mode);

            await Scan(roomba);
            bumper.activate(); wall.activate(); cliff.activate(); position.activate();
            roomba.cleanUp();

            Assert.True(roomba.DataInteg);
            Assert.True(((CVar)bumper.readOutput(0)).ToBool());
            Assert.True(((CVar)wall.readOutput(0)).ToBool());
            Assert.True(((CVar)cliff.readOutput(0)).ToBool());
            Assert.Equal(0.013, ((SixDOF)position.readOutput(0)).X, 6);
        }
    }

    [Fact]
    public async Task ScanSendsDriveMotorsCleanAndLedBytes()
    {
        using (var wire = new Wire())
        {
            wire.Start();
            var roomba = new Roomba();
            roomba.configure(wire.Path, 57600, 0.1);
            roomba.DriveSpeed = new[] { -0.2, 0.5 };   // -200 mm/s on a -400 mm radius
            roomba.CleanMotors = 7;
            roomba.CleanRoutine = 1;                   // clean: opcode 135
            roomba.CleanLED = true;
            await Scan(roomba);

            Assert.Equal(new byte[] { 128, 130, 132, 142, 0, 137, 0xFF, 0x38, 0xFE, 0x70, 138, 7, 135, 139, 4, 0, 255 }, wire.WaitFor(17));
            roomba.cleanUp();
        }
    }

    /// <summary>
    /// A device answering a left bump in these pieces, its first answer stalled after stallAfter bytes
    /// when above zero: a stalled scan fails once the rest is drained, and the three after it come whole,
    /// in time, with the bump.
    /// </summary>
    static async Task ScansDecodeTheBump(int stallAfter, params int[] pieces)
    {
        var packet = new byte[26];
        packet[0] = 2; // left bump
        using (var device = new PiecewiseDevice(packet, pieces) { StallAfter = stallAfter })
        {
            device.Start();
            var roomba = new Roomba();
            var bumper = new RoombaBumperSensor(roomba);
            bumper.configure(0.05, 0, -2);
            roomba.configure(device.Path, 57600, 0.05);
            if (stallAfter > 0) { Assert.InRange(await Scan(roomba), 450, 1200); Assert.False(roomba.DataInteg); }
            for (int scan = 0; scan < 3; scan++)
            {
                Thread.Sleep(60);
                Assert.InRange(await Scan(roomba), 0, 450);
                Assert.True(roomba.DataInteg);
            }
            bumper.activate();
            roomba.cleanUp();
            Assert.True(((CVar)bumper.readOutput(0)).ToBool());
        }
    }

    [Fact]
    public Task APacketArrivingInPiecesIsReadWhole() => ScansDecodeTheBump(0, 10, 8, 8);

    [Fact]
    public Task ScansAfterAPacketStalledPastTheTimeoutAreReadInStep() => ScansDecodeTheBump(10, 10, 16);

    [Fact]
    public Task TheRestOfAStalledPacketArrivingInPiecesIsDrainedInOneScan() => ScansDecodeTheBump(10, 10, 8, 8);

    [Fact]
    public void AccumulatedPositionDrivesAlongTheHeadingReachedByATurn()
    {
        var roomba = new Roomba();
        TurnThenDrive.Check(new RoombaRobotPosition2D(roomba), (d, a) => { roomba.DeltaPosition[0] = d; roomba.DeltaPosition[1] = a; });
    }

    [Fact]
    public async Task ScanAgainstASilentDeviceTimesOutEachTime()
    {
        using (var wire = new Wire())
        {
            wire.Start();
            var roomba = new Roomba();
            roomba.configure(wire.Path, 57600, 0.1);
            for (int scan = 0; scan < 2; scan++)
            {
                Thread.Sleep(110);
                Assert.InRange(await Scan(roomba), 450, 5000);   // the 500 ms read timeout, on every scan
                Assert.False(roomba.DataInteg);
            }
            roomba.cleanUp();
        }
    }
}
