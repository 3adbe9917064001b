// Stands in for a Roomba on a serial port: runs RoombaDevice on a pseudo-terminal, prints its
// path, logs the commands it acts on, and toggles a state flag named on the command line or typed
// on a line (e.g. BumpLeft, Wall, CliffFrontLeft; "Distance 13" adds millimetres travelled).
using System;
using System.Reflection;
using System.Threading;

namespace Stubs
{
    static class Program
    {
        static void Main(string[] args)
        {
            var device = new RoombaDevice();
            device.Logged += line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + line);
            foreach (var a in args) Set(device, a);
            device.Start();
            Console.WriteLine("Roomba SCI stand-in on " + device.Path);
            string line;
            while ((line = Console.ReadLine()) != null) Set(device, line);
            Thread.Sleep(Timeout.Infinite);   // no terminal: serve until killed
        }

        static void Set(RoombaDevice device, string line)
        {
            var w = line.Trim().Split(' ');
            var f = typeof(RoombaDevice).GetField(w[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (f != null && f.FieldType == typeof(bool)) f.SetValue(device, !(bool)f.GetValue(device));
            else if (f != null && f.FieldType == typeof(double) && w.Length > 1) f.SetValue(device, (double)f.GetValue(device) + double.Parse(w[1]));
            else { Console.WriteLine("no flag " + w[0]); return; }
            Console.WriteLine(f.Name + " = " + f.GetValue(device));
        }
    }
}
