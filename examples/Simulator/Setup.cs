// The simulator example's setup screen (scene 1), built as the editor would have set it up: the scene's
// placeholders with MainAssembly and ConfigScript, the top camera, the robot thumbs (Roomba, Create) with
// their shell and drag templates, the code-block thumb template, the room pieces and the trash. Run drives
// it as a user would: a Roomba dragged from its thumb onto the floor, SimpleWallFollower's code block dragged onto it,
// the project saved, the refusals of the unactivated state, room 0 started with play, pause, resume and
// stop, back to setup and the project opened again. The simulator's folder is the working folder:
// applicationdata/dlls/SimpleWallFollower (SimpleWallFollower's main.dll, copied there) and userdata/Projects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimulatorExample
{
    public static class Setup
    {
        /// <summary>Engine.LevelLoader: scene 1 is the setup screen, the others the rooms.</summary>
        public static void Load(int level)
        {
            if (level != 1) { Room.Build(level); return; }
            GameObject top = Room.Part("TopOrtho", null, new Vector3(0, 13, -10), null, typeof(Camera));
            top.transform.rotation = Quaternion.Euler(90, 0, 0);
            top.camera.orthographic = true;
            top.camera.orthographicSize = 8;
            foreach (string n in new[] { "Furniture", "BFRoom", "Hexagon", "StartPoint", "TrashIcon" }) Room.Part(n, null, Vector3.zero, null);
            Room.Part("TrashCollider", null, new Vector3(-6, 0, -15), Vector3.one, typeof(Rigidbody)).rigidbody.useGravity = false;
            var main = new GameObject("MainAssemblyScriptPlaceholder").AddComponent<MainAssembly>();
            main.shellTemplate_Roomba = Shell("RoombaShell");
            main.shellTemplate_Create = Shell("CreateShell");
            Thumb(RobotType.Roomba, main.shellTemplate_Roomba);
            Thumb(RobotType.Create, main.shellTemplate_Create);
            GameObject drag = Engine.Prefab(new GameObject("CodeBlockDrag"));
            Room.Part("draglight", drag, Vector3.zero, null, typeof(Light));
            GameObject thumb = Engine.Prefab(new GameObject("CodeBlockThumb"));
            thumb.tag = "CodeBlock";
            thumb.AddComponent<GUITexture>().pixelInset = new Rect(10, Screen.height - 80, 56, 56);
            thumb.AddComponent<CodeBlockThumb>().template = drag;
            var config = new GameObject("ConfigScriptPlaceholder") { active = false };
            config.AddComponent<ConfigScript>().codeThumb = thumb;
            config.active = true;
        }

        /// <summary>A robot's setup shell: a box body that the code-block ray hits, not falling.</summary>
        static GameObject Shell(string name)
        {
            GameObject s = Engine.Prefab(new GameObject(name));
            s.AddComponent<BoxCollider>();
            s.AddComponent<Rigidbody>().useGravity = false;
            s.AddComponent<Renderer>();
            s.AddComponent<RobotShell>();
            return s;
        }

        static void Thumb(RobotType type, GameObject shell)
        {
            var t = Room.Part(type + "Thumb", null, Vector3.zero, null, typeof(GUITexture), typeof(RobotThumb)).GetComponent<RobotThumb>();
            t.robotType = type;
            t.shellTemplate = shell;
            t.dragTemplate = Engine.Prefab(new GameObject(type + "Drag"));
            t.dragTemplate.AddComponent<Renderer>();
        }

        /// <summary>The simulator's folder: SimpleWallFollower's code block and the projects folder under the working folder.</summary>
        public static void Folder()
        {
            string block = Path.Combine("applicationdata", "dlls", "SimpleWallFollower");
            Directory.CreateDirectory(block);
            Directory.CreateDirectory(Path.Combine("userdata", "Projects"));
            // build/programs beside this program's folder (build/bin, or tests/bin beside build)
            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "build", "programs", "SimpleWallFollower", "main.dll");
            File.Copy(program, Path.Combine(block, "main.dll"), true);
        }

        /// <summary>Presses the mouse on an object and lets go over a point of the floor, a frame each (the pointer
        /// is at that point from the press on: nothing moves it here).</summary>
        public static void Drag(GameObject from, Vector3 to)
        {
            Vector3 p = GameObject.Find("TopOrtho").camera.WorldToScreenPoint(to);
            Engine.MouseDown(from, p);
            Engine.Frame();
            Engine.MouseUp(from, p);
            Engine.Frame();
        }

        /// <summary>Clicks a GUI button (by its text, a texture's name) in the next frame.</summary>
        public static void Click(string label) { Engine.Click(label); Engine.Frame(); }

        /// <summary>MainAssembly's robot list.</summary>
        public static List<RobotData> Robots() { return ((MainAssembly)GameObject.Find("MainAssemblyScriptPlaceholder").GetComponent(typeof(MainAssembly))).robots; }

        /// <summary>The thumb of a code block (by its folder's name) in the setup screen's list.</summary>
        public static GameObject CodeBlock(string name)
        {
            return GameObject.FindGameObjectsWithTag("CodeBlock").First(t => Path.GetFileName(((CodeBlockThumb)t.GetComponent(typeof(CodeBlockThumb))).codeType) == name);
        }

        static void Print(string what)
        {
            Console.WriteLine(what + ": " + string.Join("; ", Robots().Select(r => string.Format("{0} {1} code={2} at ({3:F2}, {4:F2}) yaw {5:F0}",
                r.Name, r.Type, r.Code, r.x, r.z, r.rotation.eulerAngles.y))));
        }

        static void Refused(string what)
        {
            Engine.Frame();
            Console.WriteLine(what + " refused: " + Engine.Shown.SkipWhile(s => s != "Error").Skip(1).First());
            Click("Close");
        }

        public static void Run()
        {
            Folder();
            Engine.LevelLoader = Load;
            Application.LoadLevel(1);
            Engine.Run(2);
            Drag(GameObject.Find("RoombaThumb"), new Vector3(0, 0, -10));
            Drag(CodeBlock("SimpleWallFollower"), new Vector3(0, 0, -10));
            Engine.Type("Name: ", "Wally");
            Engine.Frame();
            Print("placed");
            Click("Save");
            Engine.Type("Project Name:", "demo");
            Click("Save");
            Console.WriteLine("saved: userdata/Projects/demo.xml " + File.Exists("userdata/Projects/demo.xml"));

            Drag(GameObject.Find("RoombaThumb"), new Vector3(3, 0, -8));
            Refused("a second Roomba");
            Drag(GameObject.Find("CreateThumb"), new Vector3(3, 0, -8));
            Refused("a Create");
            Click("GUI/Arrow_up");
            Click("GUI/Arrow_up");
            Click("Start");
            Refused("room 2");
            Click("GUI/Arrow_down");
            Click("GUI/Arrow_down");
            Print("after the refusals");

            Click("Start");
            Program.Run(0.5f);
            var robot = (Robot2D)MainUnity.gCurrentRobot.GetComponent(typeof(Robot2D));
            foreach (string button in new[] { "GUI/play", "GUI/pause", "GUI/play", "GUI/stop" })
            {
                Click(button);
                Program.Run(2);
                Vector3 p = robot.transform.position;
                Console.WriteLine("room 0, {0,-9} started={1} paused={2} at ({3:F2}, {4:F2})", button, robot.robotStarted, robot.robotPaused, p.x, p.z);
            }
            Click("Configuration");
            Engine.Frame();
            Print("back at setup");
            Click("Open");
            Click("demo");
            Print("opened demo");
            Application.Quit();
            Engine.Frame();
        }
    }
}
