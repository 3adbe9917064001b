// Stands in for a TrackBot's ASCII serial protocol (firmware 0.4): each CR-ended line is a query
// (?V, ?P, ?S, answered "?" + letter + data + CR LF from the state) or a command (!PPE, !SPE, !PPR,
// !SPR, !MA, !MP, !MS, !CB, !CN), acknowledged "+", or "-" when not understood.
using System;
using System.Collections.Generic;
using System.Text;

namespace Stubs
{
    public class TrackBotDevice : PtyDevice
    {
        public string Version = "TB FW V0.4";
        // The world's side: front IR sensors 0-3, side IR sensors 4-7 and cliff sensors 0-3 see
        // something; the battery in tenths of a volt.
        public bool[] IR = new bool[8], Cliff = new bool[4];
        public int Battery = 120;

        // The commands' side: IR enables and ranges (front, sides and cliff), track speeds -10..10,
        // the beeper's digits ("0" off) and the four navigation LEDs (forward port, forward
        // starboard, aft port, aft starboard).
        public string FrontEnable = "", SideEnable = "", Beeper = "0";
        public int FrontRange, SideRange, Port, Starboard;
        public int[] Leds = new int[4];

        readonly StringBuilder _line = new StringBuilder();
        readonly Dictionary<string, string> _last = new Dictionary<string, string>();

        protected override void Received(byte b)
        {
            if (b == 10) return;
            if (b != 13) { _line.Append((char)b); return; }
            string line = _line.ToString();
            _line.Clear();
            string done = Execute(line);
            if (line.StartsWith("?") && done != null) return;
            Send(new[] { (byte)(done == null ? '-' : '+') });
            // The driver resends its outputs every scan: a command is logged when it differs from
            // the last of its kind.
            string kind = line.TrimEnd('+', '-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            if (done != null && _last.TryGetValue(kind, out string prev) && prev == line) return;
            _last[kind] = line;
            Log(line + "  " + (done ?? "not understood"));
        }

        string Execute(string l)
        {
            string arg = l.Length > 3 ? l.Substring(3) : "";
            int n;
            switch (l.Length < 3 ? l : l.Substring(0, 3))
            {
                case "?V": Reply('V', Version); return "version";
                case "?P": Reply('P', Nibble(FrontEnable != "", IR, 0) + Battery.ToString("000")); return "power";
                case "?S": Reply('S', Nibble(SideEnable != "", Cliff, 0) + Nibble(SideEnable != "", IR, 4)); return "sensors";
                case "!PP":
                    if (arg.StartsWith("E")) { FrontEnable = arg.Substring(1); return "front IR enabled " + FrontEnable; }
                    if (arg.StartsWith("R") && int.TryParse(arg.Substring(1), out FrontRange)) return "front IR range " + FrontRange;
                    return null;
                case "!SP":
                    if (arg.StartsWith("E")) { SideEnable = arg.Substring(1); return "side and cliff IR enabled " + SideEnable; }
                    if (arg.StartsWith("R") && int.TryParse(arg.Substring(1), out SideRange)) return "side and cliff IR range " + SideRange;
                    return null;
                case "!MA": case "!MP": case "!MS":
                    if (arg.Length != 3 || !int.TryParse(arg, out n) || Math.Abs(n) > 10) return null;
                    if (l[2] != 'S') Port = n;
                    if (l[2] != 'P') Starboard = n;
                    return "tracks port " + Port + " starboard " + Starboard;
                case "!CB": Beeper = arg; return "beeper " + (arg == "0" ? "off" : "on " + arg);
                case "!CN":
                    int fa = arg.Length == 3 ? "FA".IndexOf(arg[0]) : -1, ps = arg.Length == 3 ? "PS".IndexOf(arg[1]) : -1;
                    if (fa < 0 || ps < 0 || !int.TryParse(arg.Substring(2), out Leds[fa * 2 + ps])) return null;
                    return "navigation LED " + arg.Substring(0, 2) + " " + Leds[fa * 2 + ps];
                default: return null;
            }
        }

        void Reply(char kind, string data) { Send(Encoding.ASCII.GetBytes("?" + kind + data + "\r\n")); }

        /// <summary>Four flags from index i as the low nibble of a printable byte, the first flag in bit 0x08; all clear while disabled.</summary>
        static string Nibble(bool enabled, bool[] flags, int i)
        {
            int v = 0;
            for (int k = 0; k < 4 && enabled; k++) v |= flags[i + k] ? 8 >> k : 0;
            return ((char)(0x40 | v)).ToString();
        }
    }
}
