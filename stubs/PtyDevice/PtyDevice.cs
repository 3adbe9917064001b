// Stands in for a robot's serial device (a Roomba, Create or TrackBot on a USB serial port): a
// pseudo-terminal whose slave path (Path) a driver opens as it would /dev/ttyUSB0. A subclass
// answers the bytes the driver writes (Received) with Send, and reports what it did with Log.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Stubs
{
    public abstract class PtyDevice : IDisposable
    {
        [DllImport("libc.so.6")] static extern int posix_openpt(int flags);
        [DllImport("libc.so.6")] static extern int grantpt(int fd);
        [DllImport("libc.so.6")] static extern int unlockpt(int fd);
        [DllImport("libc.so.6")] static extern IntPtr ptsname(int fd);
        [DllImport("libc.so.6")] static extern int open(string path, int flags);
        [DllImport("libc.so.6")] static extern int close(int fd);
        [DllImport("libc.so.6")] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc.so.6")] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc.so.6")] static extern int poll(ref PollFd fds, ulong nfds, int timeout);
        [DllImport("libc.so.6")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc.so.6")] static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc.so.6")] static extern void cfmakeraw(byte[] termios);

        struct PollFd { public int fd; public short events, revents; }
        const int O_RDWR = 2, O_NOCTTY = 0x100;
        const short POLLIN = 1;

        readonly int _master, _slave;
        readonly Thread _thread;
        volatile bool _stop;

        /// <summary>The slave side's path, e.g. /dev/pts/3: what the driver opens.</summary>
        public string Path { get; }
        /// <summary>Each command the device acted on, one line each.</summary>
        public event Action<string> Logged;

        protected PtyDevice()
        {
            _master = posix_openpt(O_RDWR | O_NOCTTY);
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
                throw new IOException("no pseudo-terminal");
            Path = Marshal.PtrToStringAnsi(ptsname(_master));
            // Held open so the master stays readable while the driver closes and reopens the port;
            // raw, so nothing is echoed or changed before the driver sets its own mode.
            _slave = open(Path, O_RDWR | O_NOCTTY);
            var t = new byte[256];
            tcgetattr(_slave, t); cfmakeraw(t); tcsetattr(_slave, 0, t);
            _thread = new Thread(Serve) { IsBackground = true, Name = GetType().Name };
        }

        public void Start() { _thread.Start(); }

        void Serve()
        {
            var buf = new byte[512];
            var pfd = new PollFd { fd = _master, events = POLLIN };
            while (!_stop)
            {
                if (poll(ref pfd, 1, 50) <= 0) continue;
                long n = (long)read(_master, buf, (IntPtr)buf.Length);
                for (int i = 0; i < n; i++) Received(buf[i]);
            }
        }

        /// <summary>One byte from the driver, in order, on the device's own thread.</summary>
        protected abstract void Received(byte b);

        protected void Send(byte[] data) { write(_master, data, (IntPtr)data.Length); }

        protected void Log(string line) { Logged?.Invoke(line); }

        public void Dispose()
        {
            _stop = true;
            if (_thread.IsAlive) _thread.Join();
            close(_slave);
            close(_master);
        }
    }
}
