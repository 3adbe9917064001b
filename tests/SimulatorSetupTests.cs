/*
 * Exercises the simulator example's setup screen through the Engine harness, clicking, typing and
 * dragging as a user would. The constructor loads scene 1 fresh and drops a Roomba thumbnail at
 * Spot. It then drags the SimpleWallFollower block to the same spot, so every test starts with one
 * robot holding that block. Tests check the messages shown on screen and the records returned by
 * Setup.Robots. Dispose quits the scene, resets the engine and deletes only the folders this
 * instance created. Tests in the "Engine" collection run one after another, not in parallel.
 */
extern alias Simulator;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Selnovia.Devices.Robots;
using UnityEngine;
using Xunit;
using Example = Simulator::SimulatorExample.Program;
using MainAssembly = Simulator::MainAssembly;
using MainUnity = Simulator::MainUnity;
using RobotData = Simulator::RobotData;
using Robot2D = Simulator::Robot2D;
using Setup = Simulator::SimulatorExample.Setup;
using WheelDropSensor = Simulator::WheelDropSensor;

// Jobs S1 and S3 through the simulator example's setup screen (scene 1), unactivated, in the working folder
// (applicationdata/dlls/SimpleWallFollower and userdata/Projects are made there and removed after; the trash test
// makes a block in the user's Documents/selnovia/Simbots, and removes what it made).
[Collection("Engine")]
public class SimulatorSetupTests : IDisposable
{
    /// <summary>
    /// The code block is dragged to the same spot, so it lands on the dropped robot.
    /// </summary>
    static readonly Vector3 Spot = new Vector3(1, 0, -9); // where a Roomba is dropped
    /// <summary>
    /// A field initializer, so it runs before the constructor creates anything; it records which
    /// folders were missing, and Dispose deletes only those.
    /// </summary>
    readonly string[] made = new[] { "applicationdata", "userdata" }.Where(d => !Directory.Exists(d)).ToArray();

    public SimulatorSetupTests()
    {
        Setup.Folder();
        SetupScreen();
        Setup.Drag(GameObject.Find("RoombaThumb"), Spot);
        Setup.Drag(Setup.CodeBlock("SimpleWallFollower"), Spot);
    }

    public void Dispose()
    {
        // Quitting and one frame tear down the scene before the engine is reset.
        Application.Quit();
        Engine.Frame();
        Engine.Reset();
        // Deleted separately, so the saved project goes even when userdata already existed and is
        // kept.
        File.Delete("userdata/Projects/s1test.xml");
        foreach (string d in made) Directory.Delete(d, true);
    }

    // A fresh setup screen, its robot list empty.
    static void SetupScreen()
    {
        Engine.Reset();
        Engine.LevelLoader = Setup.Load;
        Application.LoadLevel(1);
        Engine.Run(2);
    }

    static void Refused(string message)
    {
        // One frame lets the refusal message be shown before it is checked; Close dismisses it so
        // the next action reaches the screen.
        Engine.Frame();
        Assert.Contains(Engine.Shown, s => s.StartsWith(message));
        Setup.Click("Close");
    }

    [Fact]
    public void S1_ProjectSavedAndLoadedIntoAFreshList_OthersRefused()
    {
        Engine.Type("Name: ", "Wally"); // in the robot's edit box: name, x and the rotation (real angle)
        Engine.Type("x: ", "2");
        Engine.Type("rotation: ", "45");
        Setup.Click("Update");
        Setup.Click("Save");
        Engine.Type("Project Name:", "s1test");
        Setup.Click("Save");
        Setup.Click("Open"); // listed at once, not only after the screen is made again
        Engine.Frame();
        Assert.Contains("s1test", Engine.Shown);
        Setup.Click("Cancel");

        Setup.Drag(GameObject.Find("RoombaThumb"), new Vector3(3, 0, -8));
        // A second Roomba is refused, since one robot is already placed.
        Refused("The number of simulated robots is limited to one in the demo version");
        Setup.Drag(GameObject.Find("CreateThumb"), new Vector3(3, 0, -8));
        Refused("This robot is not available in the demo version");
        Setup.Click("GUI/Arrow_up");
        Setup.Click("GUI/Arrow_up");
        Setup.Click("Start");
        // Start is refused after the two arrow clicks.
        Refused("This environment is not available in the demo version");
        Setup.Click("Options");
        Setup.Click("Enter Serial Number and Activate");
        Engine.Type("Enter serial number to activate this product", "1234-5678");
        Setup.Click("Activate");
        Setup.Click("Close");
        // Activation with this serial number fails.
        Assert.Contains("This software failed to activate ", Engine.Shown);
        // After all the refusals, the list still holds only the renamed robot.
        Assert.Equal(new[] { "Wally" }, Setup.Robots().Select(r => r.Name));
        Assert.NotNull(GameObject.Find("ConfigScriptPlaceholder")); // no room loaded

        // A fresh screen, so the project can come only from the saved file.
        SetupScreen();
        Setup.Click("Open");
        Setup.Click("s1test");
        RobotData loaded = Setup.Robots().Single();
        Transform shell = ((GameObject)loaded.obj).transform;
        // The typed x of 2 and the z of -9 from Spot come back as the shell's position; the typed
        // rotation 45 comes back as a yaw of 225, rounded to 3 decimals against float error.
        Assert.Equal(new object[] { "Wally", Simulator::RobotType.Roomba, "applicationdata/dlls/SimpleWallFollower", new Vector3(2, 0, -9), 225.0 },
            new object[] { loaded.Name, loaded.Type, loaded.Code, shell.position, Math.Round(shell.eulerAngles.y, 3) });
        Setup.Drag(Setup.CodeBlock("SimpleWallFollower"), new Vector3(2, 0, -9)); // given again to the loaded robot
        Assert.Equal("SimpleWallFollower", Setup.Robots().Single().CodeName);
    }

    [Fact]
    public void S1_UserBlockDraggedOverTheRobotThenOntoTheTrash_IsDeleted()
    {
        string selnovia = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "selnovia");
        // Decides whether cleanup removes the whole selnovia folder or only the block.
        bool had = Directory.Exists(selnovia);
        string block = Directory.CreateDirectory(Path.Combine(selnovia, "Simbots", "s1block")).FullName;
        try
        {
            Setup.Click("Simbots");
            Engine.Frame();
            Camera top = GameObject.Find("TopOrtho").camera;
            GameObject thumb = Setup.CodeBlock("s1block");
            // Press at Spot, where the robot stands, move over the trash collider, then release,
            // with a frame after each event so the screen sees the steps in turn.
            Engine.MouseDown(thumb, top.WorldToScreenPoint(Spot));
            Engine.Frame();
            Engine.MouseMove(top.WorldToScreenPoint(GameObject.Find("TrashCollider").transform.position));
            Engine.Frame();
            Engine.MouseUp(thumb, Input.mousePosition);
            Engine.Frame();
            Assert.False(Directory.Exists(block));
            // The robot keeps the block it was given in the constructor.
            Assert.Equal("SimpleWallFollower", Setup.Robots().Single().CodeName);
        }
        finally
        {
            // Removes the whole tree only when this test created it; otherwise only the block is
            // removed.
            if (!had) Directory.Delete(selnovia, true);
            else if (Directory.Exists(block)) Directory.Delete(block);
        }
    }

    [Fact]
    public void S1_RobotsLoadedBesideAPlacedOne_EachRecordKeepsItsOwnShell()
    {
        var main = (MainAssembly)GameObject.Find("MainAssemblyScriptPlaceholder").GetComponent(typeof(MainAssembly));
        main.loadRobots(new List<RobotData> { new RobotData { Name = "Wally", Type = Simulator::RobotType.Roomba, Code = "applicationdata/dlls/SimpleWallFollower", x = 3, z = -8 } });
        // The loaded record is added beside the robot placed in the constructor.
        Assert.Equal(2, Setup.Robots().Count);
        // Each record's x, y, z must match its own shell's position, so loading did not move the
        // placed robot's shell.
        Assert.All(Setup.Robots(), r => Assert.Equal(new Vector3(r.x, r.y, r.z), ((GameObject)r.obj).transform.position));
    }

    [Fact]
    public void S3_PlayPauseResumeStopReachTheProgram_HudShowsTheRobot()
    {
        SimulatorRoomTests.Install(); // the README's install step
        Setup.Click("Start");
        Example.Run(0.5f);
        var robot = (Robot2D)MainUnity.gCurrentRobot.GetComponent(typeof(Robot2D));
        Setup.Click("GUI/play");
        Example.Run(1);
        var sim = (Sim)typeof(Robot2D).GetField("simBot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(robot);
        // Reads X afresh on each call.
        Func<double> speed = () => (double)sim.GetMotionSystem2D(0).X;
        Assert.True(robot.robotStarted);

        Setup.Click("GUI/pause");
        Example.Run(0.3f);
        sim.GetMotionSystem2D(0).X = 0.0123; // the program's I/O loop overwrites it only while it runs
        Example.Run(0.5f);
        // While paused the value written by the test survives; after play it is overwritten again,
        // and after stop it survives once more.
        Assert.Equal(0.0123, speed());
        Setup.Click("GUI/play");
        Example.Run(0.5f);
        Assert.NotEqual(0.0123, speed());
        Setup.Click("GUI/stop");
        Example.Run(0.3f);
        sim.GetMotionSystem2D(0).X = 0.0123;
        Example.Run(0.5f);
        Assert.Equal(0.0123, speed());
        Assert.False(robot.robotStarted);

        // The HUD shows the Roomba's wheel-drop sensors: on the floor, then lifted off it.
        Transform hud = GameObject.Find("RoombaHUD").transform;
        // Sorted by id so the states line up with the HUD names in order.
        Func<bool[]> drops = () => robot.gameObject.GetComponentsInChildren(typeof(WheelDropSensor)).Cast<WheelDropSensor>().OrderBy(s => s.id).Select(s => (bool)s.getStatus()).ToArray();
        Func<bool[]> shown = () => new[] { "HUD_wheelCaster", "HUD_wheelLeft", "HUD_wheelRight" }.Select(n => hud.Find(n).gameObject.active).ToArray();
        Assert.Equal(new[] { false, false, false }, drops());
        Assert.Equal(drops(), shown());
        // Lifting the robot 2 units raises all three wheel-drop sensors, and the HUD must follow.
        robot.transform.position += new Vector3(0, 2, 0);
        Example.Run(0.4f);
        Assert.Equal(new[] { true, true, true }, drops());
        Assert.Equal(drops(), shown());
    }
}
