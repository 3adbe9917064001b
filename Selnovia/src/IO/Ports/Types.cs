/*
 * Helpers for select-style descriptor sets and raw memory: fd_set holds 32 words of 32 bits, 1024
 * bits matching FD_SETSIZE, and FD_SET and FD_ISSET find a descriptor's word and bit by dividing
 * by __DARWIN_NFDBITS.
 */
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

using Selnovia.IO.Ports;

namespace Selnovia.IO.Ports
{
	public class Types
	{
		public const int FD_SETSIZE = 1024;
		public const int __DARWIN_NBBY = 8;
		public const int __DARWIN_NFDBITS = 4 * __DARWIN_NBBY;
		public const int FD_SIZE = 32;
		
		
		/// <summary>
		/// Integer ceiling of x / y for positive y, e.g. (33 + 31) / 32 = 2.
		/// </summary>
		public static int __DARWIN_howmany(int x, int y) {
			// uses the mathematic ceil(...) function
			return (x + (y - 1)) / y; 
		}
		
		
		/// <summary>
		/// C# char is two bytes, so count is in chars and clears 2 × count bytes.
		/// </summary>
		public static unsafe void bzero(char * to, int count) {
			while (count-- > 0) {
				*to++ = '\0';
			}
		}
		
		public static unsafe void bcopy(IntPtr src, IntPtr dest, int len) {
			bcopy((char *)src, (char *)dest, len);
		}
		
		public static unsafe void bcopy(char * src, char * dest, int len) {
		    unchecked {
				// Copies forward when dest lies below src and backward otherwise, so overlapping
				// ranges copy without overwriting unread source.
				if ((ulong) dest < (ulong) src) {
					while ((len--) > 0) {
						*dest++ = *src++;
					}
				} else {
					char * lastsrc = src + (len-1);
					char * lastdest = dest + (len-1);
					while ((len--) > 0) {
						*lastdest-- = *lastsrc--;
					}
				}
			}
		}
		
		// specifical purpose structs or function based on memory allocation
		// Remember that the dimension is actually FD_SETSIZE/NFDBITS 
		// and a NFDBITS is actually 32
		[StructLayout(LayoutKind.Sequential)]
		public unsafe struct fd_set {
			public fixed int fds_bits[FD_SIZE];
		}

		public static unsafe void FD_SET(int fd, ref fd_set set) {
			fixed (int * bits = set.fds_bits) {
				// For fd 37: word 37 / 32 = 1, bit 37 % 32 = 5; fd must be below 1024 to stay
				// inside the array.
				bits[fd / __DARWIN_NFDBITS] |= 1 << (fd % __DARWIN_NFDBITS);
			}
		}

		public static unsafe bool FD_ISSET(int fd, ref fd_set set) {
			fixed (int * bits = set.fds_bits) {
				return (bits[fd / __DARWIN_NFDBITS] & (1 << (fd % __DARWIN_NFDBITS))) != 0;
			}
		}
	}
}
