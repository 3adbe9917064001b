// Stands in for a Roomba's Serial Command Interface (SCI) on its serial port: start, control,
// safe, full and power down set the mode; drive, motors, LEDs and the clean routines change the
// state and are logged; 142 n answers sensor packet n (0: all 26 bytes) from that state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public class RoombaDevice : PtyDevice
    {
        public enum Modes { Off, Passive, Safe, Full }
        public Modes Mode = Modes.Off;

        // The world's side of the state, set by a test or typed at the program.
        public bool BumpRight, BumpLeft, WheelDropRight, WheelDropLeft, WheelDropCaster, Wall;
        public bool CliffLeft, CliffFrontLeft, CliffFrontRight, CliffRight, VirtualWall;
        public byte DirtLeft, DirtRight, Remote = 255, Buttons, Charging = 0, Temperature = 25;
        public ushort Voltage = 16000, Charge = 2500, Capacity = 2700;
        public short Current = -200;
        /// <summary>Millimetres travelled and turned ((right - left) / 2) since the last request.</summary>
        public double Distance, Angle;

        // The commands' side.
        public short Velocity, Radius = short.MinValue;
        public byte Motors, Leds, PowerColour, PowerIntensity;
        public string Routine = "none";

        const double WheelBase = 258.0;
        DateTime _moved = DateTime.Now;
        readonly List<byte> _cmd = new List<byte>();
        readonly Dictionary<byte, string> _last = new Dictionary<byte, string>();

        static int Length(List<byte> c)
        {
            switch (c[0])
            {
                case 129: case 138: case 141: case 142: return 2;
                case 137: return 5;
                case 139: return 4;
                case 140: return c.Count < 3 ? 3 : 3 + 2 * c[2];
                default: return 1;
            }
        }

        protected override void Received(byte b)
        {
            if (_cmd.Count == 0 && b < 128) { Log(b + "  stray byte"); return; }
            _cmd.Add(b);
            if (_cmd.Count < Length(_cmd)) return;
            var c = _cmd.ToArray();
            _cmd.Clear();
            string done = Execute(c);
            string bytes = string.Join(" ", c);
            // Sensor requests come every scan and are not logged; the commands a scan repeats
            // (clean routines, drive, motors, LEDs) are logged when they change.
            if (done == null || (c[0] > 133 && _last.TryGetValue(c[0], out var prev) && prev == bytes)) return;
            _last[c[0]] = bytes;
            Log(bytes + "  " + done);
        }

        string Execute(byte[] c)
        {
            if (Mode == Modes.Off && c[0] != 128) return "ignored: SCI not started";
            bool actuators = Mode == Modes.Safe || Mode == Modes.Full;
            switch (c[0])
            {
                case 128: Mode = Modes.Passive; return "start: passive mode";
                case 130: case 131:   // control from passive, safe from full
                    if (Mode != (c[0] == 130 ? Modes.Passive : Modes.Full)) return "ignored in " + Mode + " mode";
                    Mode = Modes.Safe; return "safe mode";
                case 132:
                    if (!actuators) return "ignored in passive mode";
                    Mode = Modes.Full; return "full mode";
                case 133: Move(); Velocity = 0; Mode = Modes.Off; return "power down";
                case 134: case 135: case 136:
                    if (!actuators) return "ignored in passive mode";
                    Move(); Velocity = 0; Mode = Modes.Passive;
                    Routine = c[0] == 134 ? "spot" : c[0] == 135 ? "clean" : "max";
                    return Routine + " routine: passive mode";
                case 137:
                    if (!actuators) return "ignored in passive mode";
                    Move();
                    Velocity = (short)(c[1] << 8 | c[2]); Radius = (short)(c[3] << 8 | c[4]);
                    return "drive " + Velocity + " mm/s radius " + (Straight ? "straight" : Radius + " mm");
                case 138:
                    if (!actuators) return "ignored in passive mode";
                    Motors = c[1];
                    return "motors main brush " + ((Motors & 4) != 0) + " vacuum " + ((Motors & 2) != 0) + " side brush " + ((Motors & 1) != 0);
                case 139:
                    if (!actuators) return "ignored in passive mode";
                    Leds = c[1]; PowerColour = c[2]; PowerIntensity = c[3];
                    return "LEDs spot " + ((Leds & 8) != 0) + " clean " + ((Leds & 4) != 0) + " max " + ((Leds & 2) != 0)
                        + " dirt " + ((Leds & 1) != 0) + " power colour " + PowerColour + " intensity " + PowerIntensity;
                case 142:
                    if (c[1] > 3) return "ignored: no sensor packet " + c[1];
                    Move();
                    var p = Packet();
                    Send(c[1] == 0 ? p : c[1] == 1 ? p.Take(10).ToArray() : c[1] == 2 ? p.Skip(10).Take(6).ToArray() : p.Skip(16).ToArray());
                    if (c[1] == 0 || c[1] == 2) Distance = Angle = 0;
                    return null;
                default: return "not acted on";
            }
        }

        bool Straight { get { return Radius == short.MinValue || Radius == short.MaxValue; } }

        /// <summary>Adds the travel at the current velocity and radius since the last change.</summary>
        void Move()
        {
            var now = DateTime.Now;
            double mm = Velocity * (now - _moved).TotalSeconds;
            _moved = now;
            if (Straight) Distance += mm;
            else if (Radius == 1 || Radius == -1) Angle += Radius * mm;   // turning in place
            else { Distance += mm; Angle += mm / Radius * WheelBase / 2; }
        }

        byte[] Packet()
        {
            int d = (int)Math.Round(Distance), a = (int)Math.Round(Angle);
            return new byte[] {
                (byte)((BumpRight ? 1 : 0) | (BumpLeft ? 2 : 0) | (WheelDropRight ? 4 : 0) | (WheelDropLeft ? 8 : 0) | (WheelDropCaster ? 16 : 0)),
                B(Wall), B(CliffLeft), B(CliffFrontLeft), B(CliffFrontRight), B(CliffRight), B(VirtualWall),
                0, DirtLeft, DirtRight, Remote, Buttons,
                (byte)(d >> 8), (byte)d, (byte)(a >> 8), (byte)a,
                Charging, (byte)(Voltage >> 8), (byte)Voltage, (byte)(Current >> 8), (byte)Current,
                Temperature, (byte)(Charge >> 8), (byte)Charge, (byte)(Capacity >> 8), (byte)Capacity };
        }

        static byte B(bool v) { return (byte)(v ? 1 : 0); }
    }
}
