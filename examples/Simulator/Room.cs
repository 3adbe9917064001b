// The simulator example's room scene: what the engine would load for a room, built as the editor would
// have set it up -- the floor and walls as colliders, the objects the scripts find by name (HUD, GPS
// reference, cameras, zoom cursor), the scene controller (MainUnity and Cameras) and the Roomba template
// it instantiates, with its sensor and wheel children as the robot scripts look them up.
using System;
using UnityEngine;

namespace SimulatorExample
{
    public static class Room
    {
        /// <summary>Engine.LevelLoader for the rooms (room n is scene n + 2). No art here: every room is the
        /// same floor, walled at x = -7.5 and 7.5, z = -16.5 and -4, over the setup screen's assembly area
        /// (where the robots were placed).</summary>
        public static void Build(int level)
        {
            Part("Floor", null, new Vector3(0, -0.05f, -10.25f), new Vector3(15, 0.1f, 12.5f));
            for (int i = 0; i < 4; i++)
            {
                float s = i < 2 ? 1 : -1;
                Vector3 at = i % 2 == 0 ? new Vector3(7.55f * s, 0.2f, -10.25f) : new Vector3(0, 0.2f, -10.25f + 6.3f * s);
                Part("Wall" + i, null, at, i % 2 == 0 ? new Vector3(0.1f, 0.4f, 12.7f) : new Vector3(15.2f, 0.4f, 0.1f)).tag = "Wall";
            }
            Part("GPSReference", null, Vector3.zero, null, typeof(GPSReference));
            GameObject hud = Part("RoombaHUD", null, Vector3.zero, null);
            foreach (string n in new[] { "Black", "HUD_bumpLeft", "HUD_bumpRight", "HUD_cliffLeft", "HUD_cliffFrLeft", "HUD_cliffFrRight",
                "HUD_cliffRight", "HUD_lightSpot", "HUD_lightClean", "HUD_lightMax", "HUD_lightDirt", "HUD_wheelLeft", "HUD_wheelCaster",
                "HUD_wheelRight", "HUD_wall", "HUD_brush" })
                Part(n, hud, Vector3.zero, null);
            hud.AddComponent<VisualDisplay_roomba>();
            Part("Main Camera", null, new Vector3(0, 3, -8), null, typeof(Camera), typeof(MainCameraControl));
            Part("TopOrtho", null, new Vector3(0, 13, -10), null, typeof(Camera)).camera.orthographic = true;
            Part("FollowCamera", null, new Vector3(0, 1, -9), null, typeof(Camera));
            Part("ZoomCursor", null, Vector3.zero, null, typeof(GUITexture));
            var controller = new GameObject("MainUnityPlaceholder");
            controller.AddComponent<MainUnity>().templates = new[] { Roomba() };
            controller.AddComponent<Cameras>();
        }

        /// <summary>The Roomba as a template (out of the scene): 0.34 m round body as a box, its front at
        /// local -z as the robot scripts take it, two driven wheels, bumpers left (id 0, +x) and right.</summary>
        static GameObject Roomba()
        {
            GameObject r = Engine.Prefab(new GameObject("Roomba"));
            Part("ColliderObject", r, Vector3.zero, new Vector3(0.34f, 0.08f, 0.34f)).GetComponent<BoxCollider>().center = new Vector3(0, 0.05f, 0);
            for (int i = 0; i < 2; i++)
            {
                var at = new Vector3(i == 0 ? 0.115f : -0.115f, 0.03f, 0);
                GameObject wheel = Part("RearWheel" + i, r, at, null, typeof(WheelCollider), typeof(RearWheel));
                wheel.transform.localRotation = Quaternion.Euler(0, 180, 0);
                var wc = wheel.GetComponent<WheelCollider>();
                wc.radius = 0.03f; wc.suspensionDistance = 0.01f;
                Part("MidWheelBall" + i, r, at, null);
            }
            var bumpers = new BumpSensor[2];
            for (int i = 0; i < 2; i++)
            {
                bumpers[i] = Part("Bumper" + i, r, new Vector3(i == 0 ? 0.08f : -0.08f, 0.05f, -0.165f), new Vector3(0.15f, 0.04f, 0.02f),
                    typeof(AudioSource), typeof(BumpSensor)).GetComponent<BumpSensor>();
                bumpers[i].id = i;
                bumpers[i].ignoreObject = r.transform.Find("RearWheel" + i).gameObject;
            }
            bumpers[0].otherSensor = bumpers[1].gameObject;
            bumpers[1].otherSensor = bumpers[0].gameObject;
            float[] cliffX = { 0.14f, 0.05f, -0.05f, -0.14f }, cliffZ = { -0.1f, -0.15f, -0.15f, -0.1f };
            for (int i = 0; i < 4; i++) Part("CliffSensor" + i, r, new Vector3(cliffX[i], 0.02f, cliffZ[i]), null, typeof(CliffSensor)).GetComponent<CliffSensor>().id = i;
            float[] dropX = { 0, 0.115f, -0.115f }, dropZ = { -0.12f, 0, 0 };
            for (int i = 0; i < 3; i++) Part("WheelDrop" + i, r, new Vector3(dropX[i], 0.02f, dropZ[i]), null, typeof(WheelDropSensor)).GetComponent<WheelDropSensor>().id = i;
            GameObject wall = Part("WallSensor", r, new Vector3(-0.172f, 0.05f, -0.1f), null, typeof(LineRenderer), typeof(WallSensor));
            wall.transform.localRotation = Quaternion.Euler(0, -90, 0);
            wall.GetComponent<WallSensor>().id = 0;
            GameObject laser = Part("LaserPlaceholder", r, new Vector3(0, 0.1f, -0.1f), null);
            Part("SICKScanner", laser, Vector3.zero, null, typeof(LineRenderer), typeof(SICKScanner)).transform.localRotation = Quaternion.Euler(0, 90, 0);
            Part("LaserScannerModel", r, new Vector3(0, 0.1f, -0.1f), null);
            Part("SecondVisualLaser", r, new Vector3(0, 0.1f, -0.1f), null, typeof(LineRenderer));
            Part("GenSensorPlaceholder", r, new Vector3(0, 0.09f, 0), null, typeof(Compass), typeof(GPSSensor), typeof(IMUSensor));
            foreach (string n in new[] { "ButtonLight0", "ButtonLight1", "ButtonLight2", "DirtLight" }) Part(n, r, new Vector3(0, 0.09f, 0.05f), null, typeof(Renderer));
            Part("Brush", r, new Vector3(0, 0.01f, 0), null);
            Part("ModelCamera", r, new Vector3(0, 0.1f, -0.15f), null, typeof(Camera)).camera.enabled = false;
            r.AddComponent<Rigidbody>().mass = 3.6f;
            r.AddComponent<Renderer>();
            r.AddComponent<RoombaControl>().brakeObj = Part("Brake", r, Vector3.zero, null);
            return r;
        }

        /// <summary>An object at a position (local to its parent), a box collider when a size is given, and
        /// components. Under a template it is out of the scene before its scripts are added, so none wakes.</summary>
        public static GameObject Part(string name, GameObject parent, Vector3 at, Vector3? box, params Type[] components)
        {
            var g = new GameObject(name);
            if (parent) g.transform.parent = parent.transform;
            g.transform.localPosition = at;
            if (box.HasValue) g.AddComponent<BoxCollider>().size = box.Value;
            foreach (Type t in components) g.AddComponent(t);
            return g;
        }
    }
}
