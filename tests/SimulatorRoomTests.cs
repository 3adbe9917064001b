extern alias Simulator;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Selnovia;
using Selnovia.Devices.Robots;
using UnityEngine;
using Xunit;
using MainUnity = Simulator::MainUnity;
using Robot2D = Simulator::Robot2D;
using BumpSensor = Simulator::BumpSensor;
using IRSensor = Simulator::IRSensor;
using SonarSensor = Simulator::SonarSensor;
using SICKScanner = Simulator::SICKScanner;
using PackBotControl = Simulator::PackBotControl;
using SimLock = Simulator::SimLock;
using Example = Simulator::SimulatorExample.Program;

// The engine stand-in is one per process: these run alone, after the tests that run in parallel.
[CollectionDefinition("SimulatorRoom", DisableParallelization = true)]
public class SimulatorRoomCollection { }

// Job S2 through the simulator example's room: a Roomba runs its code block's program in its own domain.
[Collection("SimulatorRoom")]
public class SimulatorRoomTests
{
    static readonly string Build = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SimulatorRoomTests).Assembly.Location), "..", "..", "build"));

    // Room 0 with one Roomba (its record as the setup screen leaves it) facing the wall at z = -16.5, 0.33 m off by default.
    // Robot2D takes RobotLoader.dll and what a main.dll needs from /Library/Selnovia/runtime (the README's
    // install step), linked here to this build.
    internal static void Install()
    {
        Directory.CreateDirectory("/Library/Selnovia");
        Process.Start("ln", "-sfnT " + Path.Combine(Build, "bin") + " /Library/Selnovia/runtime").WaitForExit();
    }

    static Robot2D Room(string code, float z = -16)
    {
        Install();
        Engine.Reset();
        Engine.LevelLoader = Simulator::SimulatorExample.Room.Build;
        Example.Assembly().robots.Add(new Simulator::RobotData { Name = "Roomba0", Type = Simulator::RobotType.Roomba, Code = code, z = z });
        Application.LoadLevel(2);
        Example.Run(0.1f);
        return (Robot2D)MainUnity.gCurrentRobot.GetComponent(typeof(Robot2D));
    }

    static Sim Program(Robot2D robot)
    {
        return (Sim)typeof(Robot2D).GetField("simBot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(robot);
    }

    static GameObject Part(string name, GameObject parent, Vector3 at, Vector3? box, params Type[] components)
    {
        return Simulator::SimulatorExample.Room.Part(name, parent, at, box, components);
    }

    // The test plays the program's side: a robot whose code block has no main.dll is started on a Sim made
    // here, with one motion system, one position device and one laser scanner, which the test commands and reads.
    static Sim Started(Robot2D robot)
    {
        var sim = new Sim();
        sim.MotionSystem2D.Add(new SixDOF());
        sim.RobotPosition2D.Add(new SixDOF());
        sim.LaserScanner.Add(new RangeData(1, 180));
        typeof(Robot2D).GetField("simBot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(robot, sim);
        typeof(Robot2D).GetField("simLock", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(robot, new SimLock());
        robot.StartRobot();
        return sim;
    }

    // Runs frames (moving the robot along its front, local -z, by speed m/s first where given) and returns the
    // floor path and the yaw, in degrees, at the last frame whose scan update reported a change.
    static float[] Drive(Robot2D robot, Sim sim, int frames, float speed = 0)
    {
        Transform t = robot.transform;
        float path = 0, scannedPath = 0, scannedYaw = t.eulerAngles.y;
        double reported = sim.GetRobotPosition2D(0).X;
        for (int i = 0; i < frames; i++)
        {
            Vector3 before = t.position;
            if (speed != 0) t.position = t.position - t.forward * (speed * Engine.Step);
            Engine.Frame();
            Vector3 d = t.position - before;
            path += (float)Math.Sqrt(d.x * d.x + d.z * d.z);
            if (sim.GetRobotPosition2D(0).X != reported) { reported = sim.GetRobotPosition2D(0).X; scannedPath = path; scannedYaw = t.eulerAngles.y; }
        }
        return new[] { scannedPath, scannedYaw };
    }

    // Driving forward and turning left: the position device gets the distance along the robot's front and the
    // turn in radians (left positive), as the Sim drivers read them.
    static void AssertOdometry(Sim sim, float startYaw, float[] scanned)
    {
        SixDOF p = sim.GetRobotPosition2D(0);
        double turned = -Mathf.DeltaAngle(startYaw, scanned[1]) * Mathf.Deg2Rad;
        Assert.True(scanned[0] > 0.2f && turned > 0.5, "the robot drove and turned: " + scanned[0] + " m, " + turned + " rad");
        Assert.True(Math.Abs(p.X - scanned[0]) < 0.03 * scanned[0], "reported X " + p.X + " for " + scanned[0] + " m driven");
        Assert.True(Math.Abs(p.Y) < 0.15 * scanned[0], "reported Y " + p.Y);
        Assert.True(Math.Abs(p.Yaw - turned) < 0.03 * turned, "reported yaw " + p.Yaw + " for " + turned + " rad turned");
    }

    static int Running(MonoBehaviour owner)
    {
        var running = (System.Collections.IList)typeof(Engine).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        FieldInfo of = typeof(Coroutine).GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
        return running.Cast<object>().Count(c => of.GetValue(c) == owner);
    }

    // The room's Roomba with a code block that has no main.dll, for the test; then quits.
    static void WithEmptyBlock(Action<Robot2D> test, float z = -16)
    {
        string empty = Path.Combine(Path.GetTempPath(), "selnovia-empty-block-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(empty);
        try
        {
            test(Room(empty, z));
        }
        finally
        {
            Application.Quit();
            Engine.Frame();
            Directory.Delete(empty, true);
        }
    }

    [Fact]
    public void RoombaDrivesToTheWallAndTurnsThereUntilStopped()
    {
        Robot2D robot = Room(Path.Combine(Build, "programs", "SimpleWallFollower"));
        try
        {
            Transform t = robot.transform;
            Engine.Click("GUI/play");
            Example.Run(1.5f);
            Assert.True(robot.robotStarted);
            Assert.True(t.position.z < -16.1f, "the program's motion command moved the Roomba: z " + t.position.z);

            bool bumped = false;
            for (int i = 0; i < 40 && Math.Abs(Mathf.DeltaAngle(0, t.eulerAngles.y)) < 30; i++)
            {
                Example.Run(0.25f);
                bumped |= robot.gameObject.GetComponentsInChildren(typeof(BumpSensor)).Any(b => (bool)((BumpSensor)b).getStatus());
            }
            Assert.True(bumped, "the bumpers met the wall");
            Assert.True(Math.Abs(Mathf.DeltaAngle(0, t.eulerAngles.y)) >= 30, "the wall follower turned: yaw " + t.eulerAngles.y);

            Engine.Click("GUI/stop");
            Engine.Frame();
            Assert.False(robot.robotStarted);
            Sim sim = Program(robot);
            Application.Quit();
            Engine.Frame();
            Assert.Throws<AppDomainUnloadedException>(() => sim.ScanRate);
        }
        finally
        {
            Application.Quit();
            Engine.Frame();
        }
    }

    [Fact]
    public void CodeBlockWithoutMainDllLeavesTheRobotStoppedAndShowsTheError()
    {
        WithEmptyBlock(robot =>
        {
            Vector3 start = robot.transform.position;
            Engine.Click("GUI/play");
            Example.Run(1);
            Assert.False(robot.robotStarted);
            Assert.True((robot.transform.position - start).magnitude < 0.01f);
            Assert.Contains("Error", Engine.Shown);
            Assert.Contains(Engine.Shown, s => s.StartsWith("An error occurred trying to execute the code block on this robot"));
        });
    }

    [Fact]
    public void RoombaReportsTheDistanceItDroveAlongItsFrontAndItsTurn()
    {
        WithEmptyBlock(robot =>
        {
            Sim sim = Started(robot);
            sim.GetMotionSystem2D(0).X = 0.2;
            sim.GetMotionSystem2D(0).Yaw = 0.5;
            float startYaw = robot.transform.eulerAngles.y;
            AssertOdometry(sim, startYaw, Drive(robot, sim, 60));
        }, -10);
    }

    [Fact]
    public void PackBotReportsTheDistanceItDroveAlongItsFrontAndItsTurn()
    {
        Install();
        Engine.Reset();
        Part("SecondVisualLaser", null, Vector3.zero, null, typeof(LineRenderer));
        GameObject body = Part("PackBot0", null, new Vector3(0, 0.1f, -10), null);
        Part("SICKScanner", body, Vector3.zero, null, typeof(LineRenderer), typeof(SICKScanner));
        body.AddComponent<Rigidbody>().isKinematic = true;
        var packBot = body.AddComponent<PackBotControl>();
        packBot.leftTrack = Part("LeftTrack", body, new Vector3(0.2f, 0, 0), null, typeof(Animation));
        packBot.rightTrack = Part("RightTrack", body, new Vector3(-0.2f, 0, 0), null, typeof(Animation));
        packBot.brakeObj = Part("Brake", body, Vector3.zero, null);
        try
        {
            Engine.Frame();
            Sim sim = Started(packBot);
            sim.GetMotionSystem2D(0).X = 0.3;
            sim.GetMotionSystem2D(0).Yaw = 0.2;
            float startYaw = packBot.transform.eulerAngles.y;
            // No track wheels here: the test moves the body at the commanded speed; the script turns it.
            AssertOdometry(sim, startYaw, Drive(packBot, sim, 100, 0.3f));
            Assert.Equal(182, sim.GetLaserScanner(0).ScanData.Data.Length);
        }
        finally
        {
            Application.Quit();
            Engine.Frame();
        }
    }

    [Fact]
    public void StopWhileCreepingBackwardsGivesNoReverseThrust()
    {
        WithEmptyBlock(robot =>
        {
            // Creeping backwards (its front is -z) on a small reverse command, then told to stop.
            robot.rigidbody.velocity = new Vector3(0, 0, 0.01f);
            robot.setDriveSpeed(-0.005f);
            robot.setDriveSpeed(0);
            Assert.Equal(0f, (float)typeof(Robot2D).GetField("driveSpeed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(robot));
        });
    }

    [Fact]
    public void LaserScanSpansTheRobotsFrontFromRightToLeft()
    {
        WithEmptyBlock(robot =>
        {
            float[] ranges = ((SICKScanner)robot.gameObject.GetComponentsInChildren(typeof(SICKScanner))[0]).getData();
            Assert.InRange(ranges[90], 0.3f, 0.5f);
            Assert.InRange(ranges[45], 0.45f, 0.7f);
            Assert.InRange(ranges[136], 0.45f, 0.7f);
            Assert.Equal(-1f, ranges[0]);
            Assert.Equal(-1f, ranges[181]);
        });
    }

    [Fact]
    public void IRSensorScansAtItsRateAndForgetsAnObstacleThatLeft()
    {
        Engine.Reset();
        var ir = Part("IRSensor0", null, Vector3.zero, null, typeof(IRSensor)).GetComponent<IRSensor>();
        ir.robotObj = ir.gameObject;
        ir.visualObject = Part("IRBeam", null, Vector3.zero, null, typeof(LineRenderer));
        GameObject obstacle = Part("Obstacle", null, new Vector3(0, 0, -0.5f), new Vector3(1, 1, 0.1f));
        Engine.Frame();
        Assert.False(ir.getStatus(), "nothing seen before the first scan: " + ir.getValue().Data);
        // With its display off, a scan collapses the beam line: a frame that leaves it collapsed ran a scan.
        LineRenderer beam = ir.visualObject.GetComponent<LineRenderer>();
        int scans = 0, most = 0;
        for (int i = 0; i < 50; i++)
        {
            beam.SetPosition(1, Vector3.one);
            Engine.Frame();
            if (beam.positions[1].x == 0) scans++;
            most = Math.Max(most, Running(ir));
        }
        Assert.InRange(scans, 3, 5);
        Assert.True(most <= 1, most + " scans at once");
        Assert.True(ir.getStatus());
        Assert.InRange(ir.getValue().Data, 0.4, 0.5);
        obstacle.transform.position = new Vector3(0, 0, -50);
        Engine.Run(15);
        Assert.False(ir.getStatus(), "the obstacle left: " + ir.getValue().Data);
    }

    [Fact]
    public void SonarScansTwiceASecondAndGivesItsReading()
    {
        Engine.Reset();
        var sonar = Part("SonarSensor0", null, Vector3.zero, null, typeof(SonarSensor)).GetComponent<SonarSensor>();
        sonar.visualObject = Part("SonarCone", null, Vector3.zero, null);
        sonar.visualObject.active = false;
        int most = 0;
        for (int i = 0; i < 100; i++) { Engine.Frame(); most = Math.Max(most, Running(sonar)); }
        Assert.True(most <= 1, most + " scans at once");
        Assert.Equal(0, sonar.getValue().Data);
    }
}
