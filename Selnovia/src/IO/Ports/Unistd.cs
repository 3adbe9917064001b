using System;
using System.Runtime.InteropServices;
using System.Security;

using Int8_t = System.SByte;
using U_int8_t = System.Byte;
using Int16_t = System.Int16;
using U_int16_t = System.UInt16;
using Int32_t = System.Int32;
using U_int32_t = System.UInt32;
using Int64_t = System.Int64;
using U_int64_t = System.UInt64;


namespace Selnovia.IO.Ports
{
	public class Unistd
	{
		[DllImport("/usr/lib/libc", EntryPoint="close")]
		public unsafe static extern void close (int fildes);
		
		[DllImport("/usr/lib/libc", EntryPoint="read")]
		public unsafe static extern Int32_t read (int fildes, IntPtr buf, UInt64 nbyte);
		
		[DllImport("/usr/lib/libc", EntryPoint="write")]
		public unsafe static extern Int32_t write (int fildes, IntPtr buf, UInt64 nbyte);
		
		[StructLayout(LayoutKind.Sequential)]
		public struct timeVal {
			// Linux's struct timeval: two longs on x86_64 and arm64
			public long tv_sec;			/* seconds */
			public long tv_usec;			/* microseconds */
		}
		
		[DllImport("/usr/lib/libc", EntryPoint="select")]
		public unsafe static extern int select(int fd, ref Types.fd_set readfds, int writefds, int exceptfds, ref timeVal timeout);
		
		// We can simply pass 0 for make pass straight through until there is any data.
		[DllImport("/usr/lib/libc", EntryPoint="select")]
		public unsafe static extern int select(int fd, ref Types.fd_set readfds, int writefds, int exceptfds, IntPtr timeout);
		
		// Waits until a descriptor in writefds can take more data, with no timeout.
		[DllImport("/usr/lib/libc", EntryPoint="select")]
		public unsafe static extern int select(int fd, IntPtr readfds, ref Types.fd_set writefds, IntPtr exceptfds, IntPtr timeout);
		
	}
}
