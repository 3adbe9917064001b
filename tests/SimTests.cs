/*
 * Tests Sim-backed device modules without the simulator running. Most tests write values into a
 * Sim as the simulator would, sleep past the 0.05 s scan period, call activate and read the module
 * outputs. The first test also sends a command the other way, from a controller output into the
 * Sim's motion entry. SimSerial is checked over memory streams standing in for its lines.
 */
using System.IO;
using System.Threading;
using Selnovia;
using Selnovia.Devices.Robots;
using Xunit;

public class SimTests
{
    [Fact]
    public void SimulatorValuesReachModuleOutputsAndMotionReachesSim()
    {
        // Built and configured as SimpleWallFollower's GeneratedRobot does: the Sim first, every module on it, then configure.
        var sim = new Sim();
        var bumper0 = new SimBumperSensor(sim);
        var bumper1 = new SimBumperSensor(sim);
        var wall = new SimWallSensor(sim);
        var cliff = new SimCliffSensor(sim);
        var laser = new SimLaserScanner(sim);
        var motion = new SimMotionSystem2D(sim);
        sim.configure(0.05);
        bumper0.configure(0.05, 0, -2);
        bumper1.configure(0.05, 1, -2);
        wall.configure(0.05, 0, -2);
        cliff.configure(0.05, 0, -2);
        laser.configure(0.05, 0, 1, 180, -2);
        motion.configure(0.05, 0, -2);
        // Returns the controller through which the test writes motion commands to the motion
        // module.
        var controller = Wire.Feed(motion, 1);

        // The simulator's side, as the simulator's iRobotConsumerRobot writes its sensors.
        sim.SetBumper(1, new CBool(true));
        sim.SetWallDI(0, new CBool(true));
        sim.SetCliffSensors(0, new CBool(true));
        // 181 readings, with only index 90 set, so the laser output can be matched at that index.
        var scan = new float[181];
        scan[90] = 1.5f;
        sim.GetLaserScanner(0).ScanData.Data = scan;
        controller.writeOutput(0, new SixDOF(0.2, 0, 0, 0, 0, 0.1));

        Thread.Sleep(100); // past the 0.05 s scan period
        // Each module is activated only after the wait, so each reads the values written above.
        foreach (SlotModule m in new SlotModule[] { bumper0, bumper1, wall, cliff, laser, motion })
            m.activate();

        // Bumper index 0 was never set and stays false; only bumper 1 reports true.
        Assert.False(((CVar)bumper0.readOutput(0)).ToBool());
        Assert.True(((CVar)bumper1.readOutput(0)).ToBool());
        Assert.True(((CVar)wall.readOutput(0)).ToBool());
        Assert.True(((CVar)cliff.readOutput(0)).ToBool());
        Assert.Equal(1.5f, ((RangeData)laser.readOutput(0)).ScanData[90]);
        // X and Yaw come from the first and last SixDOF values written at the controller.
        Assert.Equal(0.2, sim.GetMotionSystem2D(0).X);
        Assert.Equal(0.1, sim.GetMotionSystem2D(0).Yaw);
    }

    [Fact]
    public void CompassPublishesDegreesAndRadians()
    {
        var sim = new Sim();
        var compass = new SimCompassSensor(sim);
        compass.configure(0.05, 0, -2);
        sim.SetCompassSensor(0, new CDouble(303.9));
        Thread.Sleep(100); // past the 0.05 s scan period
        compass.activate();
        Assert.Equal(303.9, ((CVar)compass.readOutput(0)).ToDouble());
        // 303.9 * π / 180 ≈ 5.304 rad, compared to 6 decimals.
        Assert.Equal(303.9 * System.Math.PI / 180, ((CVar)compass.readOutput(1)).ToDouble(), 6);
    }

    [Fact]
    public void AccumulatedPositionDrivesAlongTheHeadingReachedByATurn()
    {
        var sim = new Sim();
        // The simulator's side writes each scan's motion into the position entry.
        TurnThenDrive.Check(new SimRobotPosition2D(sim), (d, a) => sim.SetRobotPosition2D(0, new SixDOF(d, 0, 0, 0, 0, a)));
    }

    [Fact]
    public void SimSerialTakesTimeoutsAndCarriesBytesOverItsLines()
    {
        var port = new SimSerial();
        var tx = new MemoryStream();
        // The receive line holds two bytes for Read to return.
        port.ConnectRXLine(new MemoryStream(new byte[] { 2, 1 }));
        port.ConnectTXLine(tx);
        port.ReadTimeout = 500;
        port.WriteTimeout = 500;
        port.Open();

        var read = new byte[2];
        Assert.Equal(2, port.Read(read, 0, 2));
        port.Write(new byte[] { 142, 1 }, 0, 2);
        Assert.Equal(new byte[] { 2, 1 }, read);
        // What Write sent appears on the transmit stream.
        Assert.Equal(new byte[] { 142, 1 }, tx.ToArray());
    }

    [Fact]
    public void CameraPublishesTheSimulatorsFrame()
    {
        var sim = new Sim();
        var camera = new SimCamera(sim);
        camera.configure(0, 320, 240, 0.05, -2);
        var frame = sim.GetCamera(0).Data; // red, green, blue per pixel, row by row
        // Pixel at x 10, y 5 in a 320-wide buffer of 3 bytes per pixel: (5 * 320 + 10) * 3 = 4830.
        int i = (5 * 320 + 10) * 3;
        frame[i] = 255;
        frame[i + 2] = 40;

        Thread.Sleep(100); // past the 0.05 s scan period
        camera.activate();

        var pixel = new Pixel();
        ((Image)camera.readOutput(0)).getPixel(10, 5, pixel);
        // Green was never written, so it stays 0.
        Assert.Equal(new[] { 255.0, 0, 40 }, new[] { pixel.Red, pixel.Green, pixel.Blue });
    }
}
