// Stands in for an iRobot Create's Open Interface (OI) on its serial port: start, control, safe
// and full set the mode; drive, LEDs, digital outputs (147) and low side drivers (138) change the
// state and are logged; 142 6 answers the 52-byte sensor group (packets 7-42) from that state.
using System;
using System.Collections.Generic;

namespace Stubs
{
    public class CreateDevice : PtyDevice
    {
        public enum Modes { Off, Passive, Safe, Full }
        public Modes Mode = Modes.Off;

        // The world's side of the state, set by a test or typed at the program.
        public bool BumpRight, BumpLeft, WheelDropRight, WheelDropLeft, WheelDropCaster, Wall;
        public bool CliffLeft, CliffFrontLeft, CliffFrontRight, CliffRight, VirtualWall, Play, Advance;
        /// <summary>Low side driver and wheel overcurrents (packet 14) and cargo bay inputs 0-3 (packet 32), as bits.</summary>
        public byte Overcurrents, CargoDigital, Remote = 255, Charging, Temperature = 25;
        public ushort Voltage = 16000, Charge = 2500, Capacity = 2700, CargoAnalog;
        public short Current = -200;
        /// <summary>Millimetres and degrees (counter-clockwise) travelled since the last request.</summary>
        public double Distance, Angle;

        // The commands' side.
        public short Velocity, Radius = short.MinValue;
        public byte Leds, PowerColour, PowerIntensity, DigitalOutputs, LowSideDrivers;

        const double WheelBase = 258.0;
        static readonly Dictionary<byte, int> Lengths = new Dictionary<byte, int> {
            { 137, 5 }, { 139, 4 }, { 142, 2 }, { 138, 2 }, { 147, 2 }, { 141, 2 }, { 151, 2 }, { 144, 4 }, { 145, 5 } };
        DateTime _moved = DateTime.Now;
        readonly List<byte> _cmd = new List<byte>();
        readonly Dictionary<byte, string> _last = new Dictionary<byte, string>();

        protected override void Received(byte b)
        {
            if (_cmd.Count == 0 && b < 128) { Log(b + "  stray byte"); return; }
            _cmd.Add(b);
            if (Lengths.TryGetValue(_cmd[0], out int n) && _cmd.Count < n) return;
            var c = _cmd.ToArray();
            _cmd.Clear();
            string bytes = string.Join(" ", c), done = Execute(c);
            // The driver resends its outputs every scan: a command is logged when it differs from
            // the last of its opcode, and sensor requests not at all.
            if (done == null || (_last.TryGetValue(c[0], out string prev) && prev == bytes && c[0] > 132)) return;
            _last[c[0]] = bytes;
            Log(bytes + "  " + done);
        }

        string Execute(byte[] c)
        {
            if (Mode == Modes.Off && c[0] != 128) return "ignored: OI not started";
            bool actuators = Mode == Modes.Safe || Mode == Modes.Full;
            if (!actuators && c[0] > 132 && c[0] != 142) return "ignored in passive mode";
            switch (c[0])
            {
                case 128: Mode = Modes.Passive; return "start: passive mode";
                case 130: case 131: Mode = Modes.Safe; return "safe mode";
                case 132: Mode = Modes.Full; return "full mode";
                case 137:
                    Move();
                    Velocity = (short)(c[1] << 8 | c[2]); Radius = (short)(c[3] << 8 | c[4]);
                    return "drive " + Velocity + " mm/s radius " + (Straight ? "straight" : Radius + " mm");
                case 139:
                    Leds = c[1]; PowerColour = c[2]; PowerIntensity = c[3];
                    return "LEDs play " + ((Leds & 2) != 0) + " advance " + ((Leds & 8) != 0) + " power colour " + PowerColour + " intensity " + PowerIntensity;
                case 147: DigitalOutputs = c[1]; return "digital outputs " + Bits(c[1]);
                case 138: LowSideDrivers = c[1]; return "low side drivers " + Bits(c[1]);
                case 142:
                    if (c[1] != 6) return "ignored: only sensor group 6";
                    Move();
                    Send(Packet());
                    Distance = Angle = 0;
                    return null;
                default: return "not acted on";
            }
        }

        static string Bits(byte b) { return ((b & 1) != 0) + " " + ((b & 2) != 0) + " " + ((b & 4) != 0); }

        bool Straight { get { return Radius == short.MinValue || Radius == short.MaxValue; } }

        /// <summary>Right and left wheel velocities (mm/s) of the drive command.</summary>
        double[] Wheels()
        {
            if (Straight) return new double[] { Velocity, Velocity };
            if (Radius == 1 || Radius == -1) return new double[] { Radius * Velocity, -Radius * Velocity };
            return new double[] { Velocity * (Radius + WheelBase / 2) / Radius, Velocity * (Radius - WheelBase / 2) / Radius };
        }

        /// <summary>Adds the travel at the current wheel velocities since the last change.</summary>
        void Move()
        {
            var now = DateTime.Now;
            double s = (now - _moved).TotalSeconds;
            _moved = now;
            var w = Wheels();
            Distance += (w[0] + w[1]) / 2 * s;
            Angle += (w[0] - w[1]) / WheelBase * s * 180 / Math.PI;
        }

        byte[] Packet()
        {
            int d = (int)Math.Round(Distance), a = (int)Math.Round(Angle);
            var w = Wheels();
            int r = (int)w[0], l = (int)w[1];
            var p = new byte[52];
            p[0] = (byte)((BumpRight ? 1 : 0) | (BumpLeft ? 2 : 0) | (WheelDropRight ? 4 : 0) | (WheelDropLeft ? 8 : 0) | (WheelDropCaster ? 16 : 0));
            p[1] = B(Wall); p[2] = B(CliffLeft); p[3] = B(CliffFrontLeft); p[4] = B(CliffFrontRight); p[5] = B(CliffRight);
            p[6] = B(VirtualWall); p[7] = Overcurrents; p[10] = Remote; p[11] = (byte)((Play ? 1 : 0) | (Advance ? 4 : 0));
            Put(p, 12, d); Put(p, 14, a); p[16] = Charging; Put(p, 17, Voltage); Put(p, 19, Current);
            p[21] = Temperature; Put(p, 22, Charge); Put(p, 24, Capacity);
            p[36] = CargoDigital; Put(p, 37, CargoAnalog); p[40] = (byte)Mode;
            Put(p, 44, Velocity); Put(p, 46, Radius); Put(p, 48, r); Put(p, 50, l);
            return p;
        }

        static void Put(byte[] p, int i, int v) { p[i] = (byte)(v >> 8); p[i + 1] = (byte)v; }

        static byte B(bool v) { return (byte)(v ? 1 : 0); }
    }
}
