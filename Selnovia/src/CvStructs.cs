using System;
using System.IO.Ports;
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

using Selnovia;

/**
 * This Class provides OpenCV datastructures usable with Selnovia.
 **/
namespace Selnovia
{
	/// <summary>
	/// Field order and sizes must match the native structure exactly, because it is read by
	/// sequential layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CvHaarClassifierCascade
	{
		public int flags;
		public int count;                     /* number of stages */
		public CvSize orig_window_size;       /* original object size (the cascade is trained for) */
		public CvSize real_window_size;       /* current object size */
		public double scale;                  /* current scale */
		/// <summary>
		/// This points to an array of count native stage classifiers; the memory belongs to the
		/// native side.
		/// </summary>
		public IntPtr  stage_classifier;   /* array of stage classifiers, array of CvHaarStageClassifier* (size = count)*/
		public IntPtr  hid_cascade;        /* *CvHidHaarClassifierCascade (optimized representation) */
	} 
	
	// OpenCV MEMORY
	
	/* Memory storage is a linked list of memory blocks with pre-allocated free space.
	 * It is sequentially filled at the bottom, but blocks can be deallocated
	 * in arbitrary order...  */
	[StructLayout(LayoutKind.Sequential)]
	public struct CvMemBlock {
		public IntPtr  prev;	// previous CvMemBlock
		public IntPtr  next;	// next CvMemBlock
	}
	
	[StructLayout(LayoutKind.Sequential)]
	public struct CvMemStorage {
		public int signature;
		public IntPtr bottom;		// first CvMemBlock
		public IntPtr top;			// current CvMemBlock
		public IntPtr parent;		// parent CvMemStorage
		public int block_size;
		public int free_space;
	}
	
	// CVSequence 
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CvSeq {
		public int flags;
		public int header_size;
		/// <summary>
		/// The h_ links chain sequences at the same level, and the v_ links go to parent and child
		/// in a tree of sequences.
		/// </summary>
		public CvSeq * h_prev;
		public CvSeq * h_next;
		public CvSeq * v_prev;
		public CvSeq * v_next;
		/// <summary>
		/// total is the element count, and elem_size is the size of each element in bytes.
		/// </summary>
		public int total;
		public int elem_size;
		/// <summary>
		/// char is 2 bytes in C#, so pointer arithmetic on these fields steps by 2 and not by a
		/// single byte as in native code.
		/// </summary>
		public char * block_max;
		public char * ptr;
		public int delta_elems;
		public IntPtr storage;
		public IntPtr free_blocks;
		public IntPtr first;
	}
	
	// BASIC STRUCTURES
	[StructLayout(LayoutKind.Sequential)]
	public struct CvScalar {
		/// <summary>
		/// There are four doubles in a row to match the native fixed array of four values.
		/// </summary>
		public double val0;
		public double val1;
		public double val2;
		public double val3;
	}
}
