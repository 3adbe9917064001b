// Stands in for a Create or a TrackBot on a serial port: runs CreateDevice or TrackBotDevice on a
// pseudo-terminal, prints its path and logs the commands it acts on. Arguments after the robot's
// name, and lines typed while it runs, change its state: "BumpLeft" toggles a flag, "IR 2" a flag
// of a list, "CargoAnalog 512" sets a value.
//   mono SerialRobots.exe Create|TrackBot [Field [value]]...
using System;
using System.Reflection;
using System.Threading;

namespace Stubs
{
    static class Program
    {
        static int Main(string[] args)
        {
            PtyDevice device = args.Length == 0 ? null : args[0] == "Create" ? new CreateDevice() : args[0] == "TrackBot" ? (PtyDevice)new TrackBotDevice() : null;
            if (device == null) { Console.WriteLine("usage: SerialRobots.exe Create|TrackBot [Field [value]]..."); return 1; }
            device.Logged += line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + line);
            for (int i = 1; i < args.Length; i++)
                Set(device, args[i] + (i + 1 < args.Length && double.TryParse(args[i + 1], out _) ? " " + args[++i] : ""));
            device.Start();
            Console.WriteLine(args[0] + " stand-in on " + device.Path);
            string line;
            while ((line = Console.ReadLine()) != null) Set(device, line);
            Thread.Sleep(Timeout.Infinite);   // no terminal: serve until killed
            return 0;
        }

        static void Set(PtyDevice device, string line)
        {
            var w = line.Trim().Split(' ');
            var f = device.GetType().GetField(w[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            try
            {
                if (f.FieldType == typeof(bool)) f.SetValue(device, !(bool)f.GetValue(device));
                else if (f.FieldType == typeof(bool[])) { var a = (bool[])f.GetValue(device); int i = int.Parse(w[1]); a[i] = !a[i]; }
                else f.SetValue(device, Convert.ChangeType(w[1], f.FieldType));
                var v = f.GetValue(device);
                Console.WriteLine(f.Name + " = " + (v is bool[] b ? string.Join(" ", b) : v));
            }
            catch (Exception) { Console.WriteLine("cannot set " + line); }
        }
    }
}
