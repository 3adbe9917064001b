/*
 * Drives a serial device through raw libc calls: Open opens the device non-blocking, Init saves
 * its terminal settings and applies new ones built from the configured properties, and Close
 * flushes input, restores the saved settings and closes the descriptor. Reads wait with select on
 * the descriptor and copy bytes out of a native read buffer; writes stage data into a native write
 * buffer in chunks and loop until the driver accepts every byte. Both native buffers are allocated
 * in the constructor and freed by the finalizer, and their sizes can only change while the port is
 * closed. A shared lock serializes ThreadedWrite calls and the read inside BlockingRead.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO.Ports;

namespace Selnovia.IO.Ports
{
    internal class CString
    {
        [DllImport ("/usr/lib/libc")]
        public static extern IntPtr  memset(IntPtr s, int c, ulong n);


        [DllImport ("/usr/lib/libc")]
        public static extern int printf( string format, IntPtr p);

    }

    public class SerialPort
    {

        /// <summary>
        /// Shared by ThreadedWrite and BlockingRead; Write and Read do not take it.
        /// </summary>
        private object _lock;

        /// <summary>
        /// Descriptor returned by open; only meaningful after Open succeeds.
        /// </summary>
        private int hComm;
        /// <summary>
        /// Settings read by Init before reconfiguring, written back by Close.
        /// </summary>
        private Termios.termios oldio;
        private Termios.termios newio;

        private long baudrate;
        private String portName;
        private int dataBits = 8;
        private System.IO.Ports.StopBits stopBits;
        private System.IO.Ports.Parity parity;
        private System.Text.Encoding encoding;
        private System.IO.Ports.Handshake handshake;

        private bool rtsEnable;
        private bool dtrEnable;
        private bool isOpen;

        /// <summary>
        /// Timeouts are kept only in tv_usec; the constructor's 500000 makes ReadTimeout report 500
        /// milliseconds.
        /// </summary>
        private Unistd.timeVal readTimeout;
        private Unistd.timeVal writeTimeout;

        private int writeBufferSize;
        private int readBufferSize;
        private IntPtr readBuffer;
        private IntPtr writeBuffer;

        /// <summary>
        /// Both native buffers start at 4096 bytes and stay allocated for the object's life,
        /// whether or not the port is open.
        /// </summary>
        public SerialPort()
        {
            portName = "";
            dataBits = 8;
            baudrate = 0;
            stopBits = System.IO.Ports.StopBits.One;
            parity = System.IO.Ports.Parity.None;
            encoding = System.Text.Encoding.UTF8;
            handshake = System.IO.Ports.Handshake.None;
            rtsEnable = false;
            dtrEnable = false;
            isOpen = false;
            writeTimeout.tv_usec = 0;
            readTimeout.tv_usec = (500000);

            writeBufferSize = 4096;
            readBufferSize = 4096;
            writeBuffer = Marshal.AllocHGlobal(writeBufferSize);
            readBuffer = Marshal.AllocHGlobal(readBufferSize);
            _lock = new object();
        }



        public string PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        public System.IO.Ports.Parity Parity
        {
            get { return parity; }
            set { parity = value; }
        }

        public System.IO.Ports.Handshake Handshake
        {
            get { return handshake; }
            set { handshake = value; }
        }

        public System.Text.Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }
        public int DataBits
        {
            get { return dataBits; }
            set { dataBits = value; }
        }
        public long BaudRate
        {
            get { return baudrate; }
            set { baudrate = value; }
        }
        public System.IO.Ports.StopBits StopBits
        {
            get { return stopBits; }
            set { stopBits = value; }
        }
        public bool RtsEnable
        {
            get { return rtsEnable; }
            set { rtsEnable = value; }
        }
        public bool DtrEnable
        {
            get { return dtrEnable; }
            set { dtrEnable = value; }
        }
        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; }
        }
        public int ReadTimeout
        {
            get { return (int)(readTimeout.tv_usec / 1000); }
            set { readTimeout.tv_usec = (value * 1000); }
        }

        public int WriteTimeout
        {
            get { return (int)(writeTimeout.tv_usec / 1000); }
            set { writeTimeout.tv_usec = (value * 1000); }
        }

        public int WriteBufferSize
        {
            get { return writeBufferSize; }
            set
            {
                // Write copies into writeBuffer, so it must not be swapped while open; the
                // reallocation discards the old contents.
                if (isOpen)
                    throw new InvalidOperationException();
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                writeBufferSize = value;
                Marshal.FreeHGlobal(writeBuffer);
                writeBuffer = Marshal.AllocHGlobal(writeBufferSize);
            }
        }

        public int ReadBufferSize
        {
            get { return readBufferSize; }
            set
            {
                if (isOpen)
                    throw new InvalidOperationException();
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                readBufferSize = value;
                Marshal.FreeHGlobal(readBuffer);
                readBuffer = Marshal.AllocHGlobal(readBufferSize);
            }
        }

        ~SerialPort()
        {
            Marshal.FreeHGlobal(writeBuffer);
            Marshal.FreeHGlobal(readBuffer);
        }

        public void Open()
        {
            // Non-blocking mode means read and write return at once, which is why Read and the
            // write path wait with select first.
            hComm = Fcntl.open(portName, (int)(Fcntl.OFlags.O_NONBLOCK | Fcntl.OFlags.O_RDWR));

            if (hComm < 0)
                throw new InvalidOperationException();
            // isOpen is set only after Init has applied the new settings.
            Init();
            isOpen = true;
        }

        public void Close()
        {
            // Pending unread input is discarded before the original settings go back.
            Termios.tcflush(hComm, (int)Termios.LineControl.TCIFLUSH);
            Termios.tcsetattr(hComm, (int)Termios.Attributes.TCSANOW, ref oldio);
            Unistd.close(hComm);
            isOpen = false;

        }

        /// <summary>
        /// Each flag word of newio is assigned outright rather than modified from oldio, so only
        /// the flags set here are in effect.
        /// </summary>
        public void Init()
        {

            // Get the current configuration of the serial port.

            Termios.tcgetattr(hComm, ref oldio);

            // Assign the new configuration: CLOCAL | CREAD and the character size of DataBits,
            // CS5 to CS8 (Linux values)
            newio.c_cflag = 0x880 | (uint)((dataBits - 5) << 4);
            // CSTOPB for two stop bits
            if (stopBits == System.IO.Ports.StopBits.Two)
                newio.c_cflag |= 0x40;
            // PARENB, with PARODD for odd and mark, and CMSPAR for mark and space
            if (parity != System.IO.Ports.Parity.None)
                newio.c_cflag |= 0x100;
            // Example: 8 data bits give (8 - 5) << 4 = 0x30, so c_cflag starts at 0x8B0; Odd
            // parity then adds 0x100 and 0x200, Even adds only 0x100. DataBits outside 5 to 8 do
            // not map to a character size.
            if (parity == System.IO.Ports.Parity.Odd || parity == System.IO.Ports.Parity.Mark)
                newio.c_cflag |= 0x200;
            if (parity == System.IO.Ports.Parity.Mark || parity == System.IO.Ports.Parity.Space)
                newio.c_cflag |= 0x40000000;
            // CRTSCTS for hardware flow control
            if (handshake == System.IO.Ports.Handshake.RequestToSend || handshake == System.IO.Ports.Handshake.RequestToSendXOnXOff)
                newio.c_cflag |= 0x80000000;



            // Runs after c_cflag is assigned, because that assignment replaces the whole word and
            // on Linux cfsetspeed keeps the speed bits in c_cflag.
            if (Termios.cfsetspeed(ref newio, baudrate) < 0)
                throw new Exception();

            // The new values are now in the termios structure.
            // Make the changes now.
            // For future reference, to retrieve the serial port's settings, use tcgetattr
            // in this format tcgetattr( portDescriptor, &gotParameters );

            // IGNPAR (no ICRNL: binary packets carry 0x0D)
            newio.c_iflag = (uint)Termios.IFlags.IGNPAR;
            // IXON | IXOFF for software flow control
            if (handshake == System.IO.Ports.Handshake.XOnXOff || handshake == System.IO.Ports.Handshake.RequestToSendXOnXOff)
                newio.c_iflag |= 0x1400;
            // No Local Output
            newio.c_oflag = 0;
            // Zero local flags leave canonical mode and echo off, so bytes reach read as they
            // arrive instead of line by line.
            newio.c_lflag = 0;

            // TCSANOW applies the settings at once, without waiting for queued output.
            Termios.tcsetattr(hComm, (int)Termios.Attributes.TCSANOW, ref newio);
        }

        /// <summary>
        /// Returns the number of bytes placed at buffer[offset], which can be fewer than count:
        /// with the default 4096-byte read buffer a request for 10000 yields at most 4096, so
        /// callers loop for the rest.
        /// </summary>
        public long Read(byte[] buffer, int offset, int count)
        {
			int numread;
            if (buffer == null)
                throw new ArgumentNullException();
            if (offset + count > buffer.Length)
                throw new ArgumentException();
            if ((offset < 0) || (count < 0))
                throw new ArgumentOutOfRangeException();

			Types.fd_set set = new Types.fd_set();
			Types.FD_SET(hComm,ref set);
			// Waits up to the read timeout; if the descriptor is not ready afterward the read is
			// reported as a timeout. A copy is passed: Linux's select counts the timeval down.
			Unistd.timeVal timeout = readTimeout;
			Unistd.select(hComm+1,ref set,0,0,ref timeout);
			if (!Types.FD_ISSET(hComm,ref set))
				throw new TimeoutException();
			// At most a read buffer's worth, and only the bytes read are copied out.
			numread = Unistd.read(hComm, readBuffer, (ulong)Math.Min(count, readBufferSize));
            if (numread < 0)
                throw new InvalidOperationException();
            Marshal.Copy(readBuffer, buffer, offset, numread);
            return numread;
        }
		
		/// <summary>
		/// Same as Read except that select has no timeout, so it waits until data arrives, and the
		/// read itself runs under _lock, the lock ThreadedWrite holds while writing.
		/// </summary>
		public long BlockingRead(byte[] buffer, int offset, int count)
        {
			int numread;
            if (buffer == null)
                throw new ArgumentNullException();
            if (offset + count > buffer.Length)
                throw new ArgumentException();
            if ((offset < 0) || (count < 0))
                throw new ArgumentOutOfRangeException();

			Types.fd_set set = new Types.fd_set();
			Types.FD_SET(hComm,ref set);
			Unistd.select(hComm+1,ref set,0,0,System.IntPtr.Zero);
			lock(_lock)
			{
				numread = Unistd.read(hComm, readBuffer, (ulong)Math.Min(count, readBufferSize));
			}
            if (numread < 0)
                throw new InvalidOperationException();
            Marshal.Copy(readBuffer, buffer, offset, numread);
            return numread;
        }

        public void ThreadedWrite(byte[] buffer, int offset, int count)
        {
									
            if (buffer == null)
                throw new ArgumentNullException();
            if (offset + count > buffer.Length)
                throw new ArgumentException();
            if ((offset < 0) || (count < 0))
                throw new ArgumentOutOfRangeException();
            
            // Data is staged into the shared native buffer inside the lock, so another thread's
            // write cannot overwrite it before it is sent.
            lock(_lock)
            {
	            Write(buffer, offset, count);
			}
        }
        
        /// <summary>
        /// Not locked itself, so concurrent callers must use ThreadedWrite; it returns only after
        /// every byte has been handed to the driver.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
        	
            if (buffer == null)
                throw new ArgumentNullException();
            if (offset + count > buffer.Length)
                throw new ArgumentException();
            if ((offset < 0) || (count < 0))
                throw new ArgumentOutOfRangeException();
            
            // The native buffer takes a write buffer's worth at a time.
            for (int sent = 0, n; sent < count; sent += n)
            {
                // Example: 10000 bytes with a 4096-byte buffer go out as 4096, 4096 and 1808.
                n = Math.Min(count - sent, writeBufferSize);
                Marshal.Copy(buffer,offset + sent,writeBuffer,n);
                writeAll(writeBuffer, n);
            }

        }

        /// <summary>
        /// Writes count bytes from p. The port is non-blocking, so a write may take only part of
        /// them; the rest is sent once the driver has room again.
        /// </summary>
        private void writeAll(IntPtr p, int count)
        {
            int written;
            for (int sent = 0; sent < count; sent += written)
            {
                if((written = Unistd.write(hComm, p + sent, (ulong)(count - sent))) < 0)
                    throw new InvalidOperationException();
                // Example: 100 bytes, first write takes 60: select blocks until the descriptor is
                // writable, sent becomes 60, and the next write offers the remaining 40.
                if (sent + written < count)
                {
                    Types.fd_set set = new Types.fd_set();
                    Types.FD_SET(hComm,ref set);
                    // No timeout is passed, so this waits as long as the driver stays full.
                    Unistd.select(hComm+1,IntPtr.Zero,ref set,IntPtr.Zero,IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Sends buffer.Length bytes of the ANSI copy, so the terminating zero that
        /// StringToHGlobalAnsi appends is not sent.
        /// </summary>
        public void Write(string buffer)
        {
			IntPtr p = Marshal.StringToHGlobalAnsi(buffer);
            if (buffer == null)
                throw new ArgumentNullException();
            writeAll(p, buffer.Length);
			// Freed after the write because writeAll reads the native copy directly.
			Marshal.FreeHGlobal(p);
        }
    }
}
