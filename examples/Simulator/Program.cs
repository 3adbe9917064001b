// The simulator example: does the engine's part for the simulator's scripts (Selnovia.Simulator) on the engine stand-in.
// Room.Build is the engine's level loader. The default run puts one Roomba with SimpleWallFollower's wall follower
// (build/programs/SimpleWallFollower) as its code block into MainAssembly's list, as the setup screen would,
// loads room 0 (scene 2), presses play, runs frames in real time printing the robot's pose and sensors
// every second, then presses stop and quits (the robot unloads its program's domain).
// Argument: the seconds to run (default 30).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace SimulatorExample
{
    public static class Program
    {
        static void Main(string[] args)
        {
            Engine.LevelLoader = Room.Build;
            if (args.Length > 0 && args[0] == "setup") { Setup.Run(); return; }
            string code = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "programs", "SimpleWallFollower");
            Assembly().robots.Add(new RobotData { Name = "Roomba0", Type = RobotType.Roomba, Code = Path.GetFullPath(code), z = -15 });
            Application.LoadLevel(2);
            Run(0.1f);
            Engine.Click("GUI/play");
            Run(args.Length > 0 ? float.Parse(args[0]) : 30, Print);
            Engine.Click("GUI/stop");
            Run(1, Print);
            Application.Quit();
            Engine.Frame();
        }

        /// <summary>The object the setup screen keeps across scenes, with MainAssembly's robot list.</summary>
        public static MainAssembly Assembly()
        {
            return new GameObject("MainAssemblyScriptPlaceholder").AddComponent<MainAssembly>();
        }

        /// <summary>Runs frames for that many seconds in real time (the program runs on its own threads),
        /// calling each once a second.</summary>
        public static void Run(float seconds, Action each = null)
        {
            var clock = Stopwatch.StartNew();
            for (int frame = 1; frame <= seconds / Engine.Step; frame++)
            {
                Engine.Frame();
                if (each != null && frame % (int)(1 / Engine.Step) == 0) each();
                int ahead = (int)(frame * Engine.Step * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
        }

        static void Print()
        {
            GameObject robot = MainUnity.gCurrentRobot;
            Vector3 p = robot.transform.position;
            Func<Type, string> flags = t => string.Join("", Array.ConvertAll(robot.GetComponentsInChildren(t),
                c => (bool)(Selnovia.CBool)c.GetType().GetMethod("getStatus").Invoke(c, null) ? "1" : "0"));
            Console.WriteLine("t={0,5:F1}s  x={1,6:F2} z={2,6:F2} yaw={3,5:F0}  bump={4} wall={5} cliff={6} drop={7}", Time.time, p.x, p.z,
                robot.transform.eulerAngles.y, flags(typeof(BumpSensor)), flags(typeof(WallSensor)), flags(typeof(CliffSensor)), flags(typeof(WheelDropSensor)));
        }
    }
}
