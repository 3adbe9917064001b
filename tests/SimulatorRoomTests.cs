extern alias Simulator;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Selnovia.Devices.Robots;
using UnityEngine;
using Xunit;
using MainUnity = Simulator::MainUnity;
using Robot2D = Simulator::Robot2D;
using BumpSensor = Simulator::BumpSensor;
using Example = Simulator::SimulatorExample.Program;

// The engine stand-in is one per process: these run alone, after the tests that run in parallel.
[CollectionDefinition("SimulatorRoom", DisableParallelization = true)]
public class SimulatorRoomCollection { }

// Job S2 through the simulator example's room: a Roomba runs its code block's program in its own domain.
[Collection("SimulatorRoom")]
public class SimulatorRoomTests
{
    static readonly string Build = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SimulatorRoomTests).Assembly.Location), "..", "..", "build"));

    // Room 0 with one Roomba (its record as the setup screen leaves it) facing the wall at z = -16.5, 0.33 m off.
    // Robot2D takes RobotLoader.dll and what a main.dll needs from /Library/Selnovia/runtime (the README's
    // install step), linked here to this build.
    internal static void Install()
    {
        Directory.CreateDirectory("/Library/Selnovia");
        Process.Start("ln", "-sfnT " + Path.Combine(Build, "bin") + " /Library/Selnovia/runtime").WaitForExit();
    }

    static Robot2D Room(string code)
    {
        Install();
        Engine.Reset();
        Engine.LevelLoader = Simulator::SimulatorExample.Room.Build;
        Example.Assembly().robots.Add(new Simulator::RobotData { Name = "Roomba0", Type = Simulator::RobotType.Roomba, Code = code, z = -16 });
        Application.LoadLevel(2);
        Example.Run(0.1f);
        return (Robot2D)MainUnity.gCurrentRobot.GetComponent(typeof(Robot2D));
    }

    static Sim Program(Robot2D robot)
    {
        return (Sim)typeof(Robot2D).GetField("simBot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(robot);
    }

    [Fact]
    public void RoombaDrivesToTheWallAndTurnsThereUntilStopped()
    {
        Robot2D robot = Room(Path.Combine(Build, "programs", "010_Selnovia"));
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
        string empty = Path.Combine(Path.GetTempPath(), "selnovia-empty-block-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(empty);
        try
        {
            Robot2D robot = Room(empty);
            Vector3 start = robot.transform.position;
            Engine.Click("GUI/play");
            Example.Run(1);
            Assert.False(robot.robotStarted);
            Assert.True((robot.transform.position - start).magnitude < 0.01f);
            Assert.Contains("Error", Engine.Shown);
            Assert.Contains(Engine.Shown, s => s.StartsWith("An error occurred trying to execute the code block on this robot"));
        }
        finally
        {
            Application.Quit();
            Engine.Frame();
            Directory.Delete(empty, true);
        }
    }
}
