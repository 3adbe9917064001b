extern alias Simulator;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Setup = Simulator::SimulatorExample.Setup;

[Collection("Engine")]
public class SimulatorSetupTests
{
    [Fact]
    public void Probe()
    {
        Engine.Reset(); Setup.Folder(); Engine.LevelLoader = Setup.Load; Application.LoadLevel(1); Engine.Run(2);
        object cfg = GameObject.Find("ConfigScriptPlaceholder").GetComponent("ConfigScript");
        Func<string, Rect> r = n => (Rect)cfg.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cfg);
        Console.WriteLine("cwd " + Environment.CurrentDirectory + " before: windowRect " + r("windowRect").height + " large " + r("windowLargeRect").height);
        Setup.Click("Save"); Engine.Frame();  // no robots: error
        Console.WriteLine("shown " + string.Join("|", Engine.Shown));
        Console.WriteLine("after error: windowRect " + r("windowRect").height);
        Setup.Click("Close");
        Setup.Click("Options"); Setup.Click("Cancel");
        Console.WriteLine("after options: windowRect " + r("windowRect").height);
    }
}
