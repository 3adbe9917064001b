/*
 * Runs the Create driver against a CreateDevice reached through its serial path. A scan sends
 * pending commands and reads one sensor packet, whose fields the sensor modules then publish.
 * Command modules are activated before create.activate and sensors after it, and DataInteg reports
 * whether the last packet was read whole. Other tests cover packets arriving in pieces or
 * stalling, position from accumulated deltas, and outputs, low side drivers and LEDs being set and
 * then cleared by cleanUp.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Selnovia;
using Selnovia.Devices.Robots;
using Stubs;
using Xunit;

[Collection("SerialTimeout")]
public class CreateTests
{
    /// <summary>Waits for the stand-in to act on what the last scan wrote.</summary>
    static void Settle() { Thread.Sleep(100); }

    [Fact]
    public void ScanDecodesSensorGroupOntoModulesAndSendsDrive()
    {
        // 13 mm travelled puts a 0x0D byte in the packet.
        using (var device = new CreateDevice { BumpLeft = true, Wall = true, CliffRight = true, CargoDigital = 4, CargoAnalog = 512, Distance = 13 })
        {
            var log = new ConcurrentQueue<string>();
            device.Logged += log.Enqueue;
            device.Start();
            var create = new Create();
            var bumper = new CreateBumperSensor(create);
            var wall = new CreateWallSensor(create);
            var cliff = new CreateCliffSensor(create);
            var digital = new CreateDigitalInputSensor(create);
            var analog = new CreateAnalogInputSensor(create);
            var position = new CreateRobotPosition2D(create);
            var motion = new CreateMotionSystem2D(create);
            cliff.configure(0.1, 3, -2);
            digital.configure(0.1, 2, -2);
            // X = 0.2 reaches the drive command as 200 mm/s, as the expected log line shows.
            Wire.Feed(motion, 1).writeOutput(0, new SixDOF { X = 0.2 });
            create.configure(device.Path, 57600, 0.1);
            // Configuring opens the port and puts the device in Full mode before any scan.
            Assert.Equal(CreateDevice.Modes.Full, device.Mode);

            // The motion system runs before the scan so its drive command goes out in it; the
            // sensors run after it to read the decoded packet.
            motion.activate();
            create.activate();
            foreach (var m in new SlotModule[] { bumper, wall, cliff, digital, analog, position }) m.activate();
            create.cleanUp();
            Settle();

            Assert.True(create.DataInteg);
            Assert.True(((CVar)bumper.readOutput(0)).ToBool());
            Assert.Equal(100, ((CVar)bumper.readOutput(1)).ToDouble());
            Assert.True(((CVar)wall.readOutput(0)).ToBool());
            Assert.True(((CVar)cliff.readOutput(0)).ToBool());
            Assert.True(((CVar)digital.readOutput(0)).ToBool());
            Assert.Equal(512, ((CVar)analog.readOutput(0)).ToDouble());
            // 13 mm of travel comes out as 0.013 in X.
            Assert.Equal(0.013, ((SixDOF)position.readOutput(0)).X, 6);
            Assert.Contains("137 0 200 128 0  drive 200 mm/s radius straight", log);
        }
    }

    /// <summary>
    /// A device answering a left bump in these pieces, its first answer stalled after stallAfter bytes
    /// when above zero: a stalled scan fails once the rest is drained, and the three after it come whole
    /// with the bump.
    /// </summary>
    static void ScansDecodeTheBump(int stallAfter, params int[] pieces)
    {
        // 52 bytes in all, matching each set of pieces: 20 + 16 + 16 and 20 + 32.
        var packet = new byte[52];
        packet[0] = 2; // left bump
        using (var device = new PiecewiseDevice(packet, pieces) { StallAfter = stallAfter })
        {
            device.Start();
            var create = new Create();
            var bumper = new CreateBumperSensor(create);
            create.configure(device.Path, 57600, 0.1);
            if (stallAfter > 0)
            {
                var clock = Stopwatch.StartNew();
                create.activate();
                // The stalled scan waits out its timeout, taking between 450 and 1200 ms, and
                // fails.
                Assert.InRange(clock.ElapsedMilliseconds, 450, 1200);
                Assert.False(create.DataInteg);
            }
            for (int scan = 0; scan < 3; scan++)
            {
                // Each of the three later scans must read a whole packet.
                Thread.Sleep(110);
                create.activate();
                Assert.True(create.DataInteg);
            }
            bumper.activate();
            create.cleanUp();
            Assert.True(((CVar)bumper.readOutput(0)).ToBool());
        }
    }

    [Fact]
    public void APacketArrivingInPiecesIsReadWhole() => ScansDecodeTheBump(0, 20, 16, 16);

    [Fact]
    public void ScansAfterAPacketStalledPastTheTimeoutAreReadInStep() => ScansDecodeTheBump(20, 20, 32);

    [Fact]
    public void TheRestOfAStalledPacketArrivingInPiecesIsDrainedInOneScan() => ScansDecodeTheBump(20, 20, 16, 16);

    [Fact]
    public void AccumulatedPositionDrivesAlongTheHeadingReachedByATurn()
    {
        var create = new Create();
        // The setter writes each distance and angle into DeltaPosition entries 0 and 1 for the
        // position module to accumulate.
        TurnThenDrive.Check(new CreateRobotPosition2D(create), (d, a) => { create.DeltaPosition[0] = d; create.DeltaPosition[1] = a; });
    }

    [Fact]
    public void ALatchedEmergencyStopKeepsTheOutputOffThroughCleanUp()
    {
        using (var device = new CreateDevice())
        {
            device.Start();
            var create = new Create();
            var output = new CreateDigitalOutput(create);
            output.configure(0.1, 1, -2);
            var inputs = Wire.Feed(output, 0, 1);
            inputs.writeOutput(0, new CBool(true));   // emergency stop
            inputs.writeOutput(1, new CBool(true));   // setpoint
            create.configure(device.Path, 57600, 0.1);

            // The output takes the stop together with the setpoint, then cleanUp runs before the
            // scan, which must still leave the output off.
            output.activate();
            output.cleanUp();
            create.activate();
            Settle();

            Assert.Equal(0, device.DigitalOutputs);
            create.cleanUp();
        }
    }

    [Fact]
    public void DigitalOutputsLowSideDriversAndLedsEachReachTheirOwnCommand()
    {
        using (var device = new CreateDevice())
        {
            device.Start();
            var create = new Create();
            var output = new CreateDigitalOutput(create);
            var lowSide = new CreateDigitalOutputLSD(create);
            var led = new CreateLED(create);
            output.configure(0.1, 1, -2);
            lowSide.configure(0.1, 2, -2);
            led.configure(0.1, 1, -2);
            foreach (var m in new SlotModule[] { output, lowSide, led }) Wire.Feed(m, 1).writeOutput(0, new CBool(true));
            create.configure(device.Path, 57600, 0.1);

            // All three command modules run before the scan so it carries their commands.
            foreach (var m in new SlotModule[] { output, lowSide, led }) m.activate();
            create.activate();
            Settle();

            Assert.Equal(2, device.DigitalOutputs);
            Assert.Equal(4, device.LowSideDrivers);
            Assert.Equal(new byte[] { 8, 0, 255 }, new[] { device.Leds, device.PowerColour, device.PowerIntensity });

            // cleanUp turns every output, low side driver and LED off again.
            create.cleanUp();
            Settle();
            Assert.Equal(0, device.DigitalOutputs + device.LowSideDrivers + device.Leds);
        }
    }
}
