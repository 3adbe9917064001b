using System;
using System.Runtime.InteropServices;

namespace Selnovia.IO.Ports
{
    /// <summary>
    /// Provides a structure to allow serial communications in a direct manner within the
    /// C# framework using automated marshaling and automated calls to the operating
    /// system.  Useful as the default SerialPort objects may not allow direct communications
    /// to serial ports that are neither COM1 or COM2.  Additionally, the SerialPort objects
    /// within Mono require a serial "port" as a defined file within the operating system.  These
    /// are not available on Windows or Mac OSX.
    /// </summary>
    public class Termios
    {
        /// <summary>
        /// Field order and sizes must match the native termios structure exactly, because it is
        /// marshalled by ref to libc. This is glibc's layout: c_line, c_cc of 32 bytes, 32-bit speeds.
        /// </summary>
        public struct termios
        {
            public uint c_iflag;    /* input flags */
            public uint c_oflag;    /* output flags */
            public uint c_cflag;    /* control flags */
            public uint c_lflag;    /* local flags */
            public byte c_line;     /* line discipline */
            /// <summary>
            /// The explicit Size makes this one-byte struct take 32 bytes in the layout, standing
            /// in for a fixed char array.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 32)]
            public struct ControlChars
            {
                public byte FixedElementField;
            }
            public ControlChars c_cc;
            public uint c_ispeed;   /* input speed */
            public uint c_ospeed;   /* output speed */
        }

        [Flags]
        public enum IFlags : UInt32
        {
            IGNBRK = 0x00000001,  /* ignore BREAK condition */
            BRKINT = 0x00000002,  /* map BREAK to SIGINT */
            IGNPAR = 0x00000004,  /* ignore (discard) parity errors */
            PARMRK = 0x00000008,  /* mark parity and framing errors */
            INPCK = 0x00000010,   /* enable checking of parity errors */
            ISTRIP = 0x00000020,  /* strip 8th bit off chars */
            INLCR = 0x00000040,   /* map NL into CR */
            IGNCR = 0x00000080,   /* ignore CR */
            ICRNL = 0x00000100,   /* map CR to NL (ala CRMOD) */
            IXON = 0x00000200,    /* enable output flow control */
            IXOFF = 0x00000400,   /* enable input flow control */
            IXANY = 0x00000800,   /* any char will restart after stop */
            IMAXBEL = 0x00002000, /* ring bell on input queue full */
        };

        [Flags]
        public enum OFlags : UInt32
        {
            OPOST = 0x00000001,       /* enable following output processing */
            ONLCR = 0x00000002,       /* map NL to CR-NL (ala CRMOD) */
            OXTABS = 0x00000004,      /* expand tabs to spaces */
            ONOEOT = 0x00000008,      /* discard EOT's (^D) on output) */
        };

        [Flags]
        public enum CFlags : UInt32
        {
            CIGNORE = 0x00000001,       /* ignore control flags */
            /// <summary>
            /// CS5 is 0, so the character size cannot be tested as a flag bit. Mask with CSIZE and
            /// compare, e.g. (c_cflag &amp; CSIZE) == CS8.
            /// </summary>
            CSIZE = 0x00000300,         /* character size mask */
            CS5 = 0x00000000,           /* 5 bits (pseudo) */
            CS6 = 0x00000100,           /* 6 bits */
            CS7 = 0x00000200,           /* 7 bits */
            CS8 = 0x00000300,           /* 8 bits */
            CSTOPB = 0x00000400,        /* send 2 stop bits */
            CREAD = 0x00000800,         /* enable receiver */
            PARENB = 0x00001000,        /* parity enable */
            PARODD = 0x00002000,        /* odd parity, else even */
            HUPCL = 0x00004000,         /* hang up on last close */
            CLOCAL = 0x00008000,        /* ignore modem status lines */
            CCTS_OFLOW = 0x00010000,        /* CTS flow control of output */
            /// <summary>
            /// The enum may refer to CRTS_IFLOW before its declaration, giving CRTSCTS =
            /// 0x00030000.
            /// </summary>
            CRTSCTS = (CCTS_OFLOW | CRTS_IFLOW),
            CRTS_IFLOW = 0x00020000,        /* RTS flow control of input */
            CDTR_IFLOW = 0x00040000,        /* DTR flow control of input */
            CDSR_OFLOW = 0x00080000,        /* DSR flow control of output */
            CCAR_OFLOW = 0x00100000,        /* DCD flow control of output */
            /// <summary>
            /// Same value as CCAR_OFLOW, so enum names for this bit are ambiguous when printed.
            /// </summary>
            MDMBUF = 0x00100000,        /* old name for CCAR_OFLOW */
        };

        [Flags]
        public enum LFlags : UInt32
        {
            ECHOKE = 0x00000001,  /* visual erase for line kill */
            ECHOE = 0x00000002,   /* visually erase chars */
            ECHOK = 0x00000004,   /* echo NL after line kill */
            ECHO = 0x00000008,    /* enable echoing */
            ECHONL = 0x00000010,  /* echo NL even if ECHO is off */
            ECHOPRT = 0x00000020, /* visual erase mode for hardcopy */
            ECHOCTL = 0x00000040, /* echo control chars as ^(Char) */
            ISIG = 0x00000080,    /* enable signals INTR, QUIT, [D]SUSP */
            ICANON = 0x00000100,  /* canonicalize input lines */
            ALTWERASE = 0x00000200,       /* use alternate WERASE algorithm */
            IEXTEN = 0x00000400,  /* enable DISCARD and LNEXT */
            EXTPROC = 0x00000800, /* external processing */
            /// <summary>
            /// Bit values are not contiguous. Only the listed bits are named.
            /// </summary>
            TOSTOP = 0x00400000,  /* stop background jobs from output */
            FLUSHO = 0x00800000,  /* output being flushed (state) */
            NOKERNINFO = 0x02000000,      /* no kernel output from VSTATUS */
            PENDIN = 0x20000000,  /* retype pending input (state) */
            NOFLSH = 0x80000000,  /* don't flush after interrupt */
        };

        /// <summary>
        /// Indexes into the 20-byte c_cc array. Slots 7 and 19 are unused, and NCCS is the array
        /// length, not a valid index.
        /// </summary>
        public enum CIndex
        {
            VEOF = 0,       /* ICANON */
            VEOL = 1,       /* ICANON */
            VEOL2 = 2,      /* ICANON together with IEXTEN */
            VERASE = 3,     /* ICANON */
            VWERASE = 4,    /* ICANON together with IEXTEN */
            VKILL = 5,      /* ICANON */
            VREPRINT = 6,   /* ICANON together with IEXTEN */
            /*      7               spare 1 */
            VINTR = 8,      /* ISIG */
            VQUIT = 9,      /* ISIG */
            VSUSP = 10,     /* ISIG */
            VDSUSP = 11,    /* ISIG together with IEXTEN */
            VSTART = 12,    /* IXON, IXOFF */
            VSTOP = 13,     /* IXON, IXOFF */
            VLNEXT = 14,    /* IEXTEN */
            VDISCARD = 15,  /* IEXTEN */
            /// <summary>
            /// VMIN and VTIME apply only with ICANON off, e.g. after cfmakeraw.
            /// </summary>
            VMIN = 16,      /* !ICANON */
            VTIME = 17,     /* !ICANON */
            VSTATUS = 18,   /* ICANON */
            /*      19              spare 2 */
            NCCS = 20,
        };

        /* Attributes */
        [Flags]
        public enum Attributes
        {
            /// <summary>
            /// TCSANOW is 0, so it is the default when no other action is OR'd in. TCSASOFT is a
            /// modifier bit combined with one of the others.
            /// </summary>
            TCSANOW = 0x0000,       /* make change immediate */
            TCSADRAIN = 0x0001,     /* drain output, then change */
            TCSAFLUSH = 0x0002,     /* drain output, flush input */
            TCSASOFT = 0x0010       /* flag - don't alter h.w. state */
        };

        /* Line Control */
        public enum LineControl
        {
            /// <summary>
            /// Two overlapping sets of values: the first three are queue selectors for tcflush, and
            /// the last four are actions for tcflow. Their numbers collide, so the names are not
            /// interchangeable.
            /// </summary>
            TCIFLUSH = 0,
            TCOFLUSH = 1,
            TCIOFLUSH = 2,
            TCOOFF = 1,
            TCOON = 2,
            TCIOFF = 3,
            TCION = 4
        };

        /// <summary>
        /// The library path is fixed, so loading fails on systems where libc is not found at
        /// /usr/lib/libc.
        /// </summary>
        [DllImport("/usr/lib/libc", EntryPoint = "cfsetospeed")]
        public static extern int cfsetospeed(ref termios termios_p, long speed);

        [DllImport("/usr/lib/libc", EntryPoint = "cfsetspeed")]
        public static extern int cfsetspeed(ref termios termios_p, long speed);

        /// <summary>
        /// Returns 0 on success and -1 on failure, as in C. No error is thrown, so callers must
        /// check the result.
        /// </summary>
        [DllImport("/usr/lib/libc", EntryPoint = "tcsetattr")]
        public static extern int tcsetattr(Int32 fildes, Int32 optional_actions, ref termios termios_p);

        [DllImport("/usr/lib/libc", EntryPoint = "tcgetattr")]
        public static extern int tcgetattr(Int32 fildes, ref termios termios_p);

        [DllImport("/usr/lib/libc", EntryPoint = "tcflush")]
        public static extern int tcflush(Int32 fildes, Int32 queue_selector);
        
        [DllImport("/usr/lib/libc", EntryPoint = "cfmakeraw")]
        public static extern void cfmakeraw(ref termios t);
    }
}
