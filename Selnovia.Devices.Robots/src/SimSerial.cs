/*
 * Mimics a serial port over in-memory streams: bytes written go to outStream, and reads come from
 * the stream handed to ConnectRXLine or InStream. The port settings are plain stored properties.
 * Open marks the port open, which locks the buffer sizes; Close closes the TX stream and detaches
 * the RX stream. Read and Write check their arguments and then move data through the fixed
 * readBuffer and writeBuffer.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.IO.Ports;
using System.IO;

namespace Selnovia.Devices.Robots
{
	public class SimSerial
	{
		private int dataBits = 8;

		// stream objects
		private MemoryStream inStream;
		/// <summary>
		/// outStream starts as a MemoryStream with 4096 bytes of capacity and can be replaced
		/// through ConnectTXLine or OutStream. inStream stays null until ConnectRXLine or InStream
		/// sets it.
		/// </summary>
		private MemoryStream outStream;

		// serial port optional settings
		private long baudrate;
		private string portName;
		private StopBits stopBits;
		private Parity parity;
		private Encoding encoding;
		private Handshake handshake;
		private bool rtsEnable;
		private bool dtrEnable;

		private bool isOpen;
		private int readTimeout;
		private int writeTimeout;
		private int writeBufferSize;
		private int readBufferSize;

		private Byte[] readBuffer;
		private Byte[] writeBuffer;

		// public property members
		public String PortName
		{
			set { portName = value; }
			get { return portName; }
		}

		public Parity Parity
		{
			set { parity = value; }
			get { return parity; }
		}
		
		public Handshake Handshake
		{
			set { handshake = value; }
			get { return handshake; }
		}

		public Encoding Encoding
		{
			set { encoding = value; }
			get { return encoding; }
		}

		public int DataBits
		{
			set { dataBits = value; }
			get { return dataBits; }
		}

		public long BaudRate
		{
			set { baudrate = value; }
			get { return baudrate; }
		}

		public StopBits StopBits
		{
			set { stopBits = value; }
			get { return stopBits; }
		}

		public bool RtsEnable
		{
			set { rtsEnable = value; }
			get { return rtsEnable; }
		}

		public bool DtrEnable
		{
			set { dtrEnable = value; }
			get { return dtrEnable; }
		}

		public Boolean IsOpen
		{
			get { return isOpen; }
		}
		
		public int ReadTimeout
		{
			// The setter passes the value to inStream where that stream takes timeouts (a
			// MemoryStream does not), so it throws only if no RX stream has been connected.
			set { readTimeout = value; if (inStream.CanTimeout) inStream.ReadTimeout = value; }
			get { return readTimeout; }
		}

		public int WriteTimeout
		{
			set { writeTimeout = value; if (outStream.CanTimeout) outStream.WriteTimeout = value; }
			get { return writeTimeout; }
		}

		public int WriteBufferSize
		{
			// Both buffer sizes can change only while the port is closed and must be positive. The
			// buffer is reallocated and loses its contents. Because Read and Write copy through
			// these buffers, one call cannot move more bytes than they hold.
			set
			{
				if (isOpen)
					throw new System.InvalidOperationException();
				if (value <= 0)
					throw new System.ArgumentOutOfRangeException();
				writeBufferSize = value;
				writeBuffer = new Byte[writeBufferSize];
			}
			get {return writeBufferSize;}
		}

		public int ReadBufferSize
		{
			set
			{
				if (isOpen)
					throw new System.InvalidOperationException();
				if (value <= 0)
					throw new System.ArgumentOutOfRangeException();

				readBufferSize = value;
				readBuffer = new Byte[readBufferSize];
			}
			get {return readBufferSize;}
		}
		
		/// <summary>
		/// Creates new memory-backed serial port
		/// with default settings
		/// </summary>
		public SimSerial()
		{
			//set defaults property values
			portName = "RoombaModel2c";
			dataBits = 8;
			baudrate = 0;
			stopBits = StopBits.One;
			parity = Parity.None;
			encoding = Encoding.UTF8;
			handshake = Handshake.None;
			rtsEnable = false;
			dtrEnable = false;
			isOpen = false;
			writeTimeout = 0;
			readTimeout = 0;
			writeBufferSize = 4096;
			readBufferSize = 4096;

			writeBuffer = new Byte[writeBufferSize];
			readBuffer = new Byte[readBufferSize];		
			
			inStream = null;
			outStream = new MemoryStream(4096);
		}

		public MemoryStream InStream
		{
			get {return inStream;}
			set {inStream = value;}
		}

		public MemoryStream OutStream
		{
			get {return outStream;}
			set {outStream = value;}
		}


		~SimSerial()
		{
		}

		/// <summary>
		/// Opens serialport
		/// </summary>
		public void Open()
		{
			Init();
			isOpen = true;
		}

		/// <summary>
		/// Closing outStream makes later Write calls throw until ConnectTXLine supplies a new
		/// stream. inStream is only dropped, not closed, so other holders can still use it.
		/// </summary>
		public void Close()
		{
			outStream.Close();
			inStream = null;
			isOpen = false;
		}

		public void Init()
		{

		}
		public void ConnectRXLine(MemoryStream stream)
		{
			inStream = stream;
		}
		
		public void ConnectTXLine(MemoryStream stream)
		{
			outStream = stream;
		}

		public long Read(Byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException();
			// This combined check runs before the sign checks, so a negative offset can pass it
			// and then fail with ArgumentOutOfRangeException.
			if ((offset + count) > buffer.Length)
				throw new ArgumentException();
			if (offset < 0 || count < 0)
				throw new ArgumentOutOfRangeException();

			// Reads at most count bytes from the RX stream's current position. A MemoryStream
			// returns 0 at its end instead of waiting, and its single Position is shared by every
			// user of that instance. With no RX stream connected, this line throws a
			// NullReferenceException.
			int result = inStream.Read(readBuffer, 0, count);

			if (result < 0)
				throw new InvalidOperationException();

			// copy objects from network buffer to user buffer
			Array.Copy(readBuffer, 0, buffer, offset, result);

			return result;
		}
		
		public void Write(Byte[] buffer, int offset, int count)
		{
			if (null == buffer) 
				throw new ArgumentNullException(); 
			if (offset + count > buffer.Length) 
				throw new ArgumentException(); 
			if (offset < 0 || count < 0) 
				throw new ArgumentOutOfRangeException(); 

			// A count above WriteBufferSize (4096 by default) makes Array.Copy throw before
			// anything reaches outStream.
			Array.Copy(buffer, offset, writeBuffer, 0, count);
			
			outStream.Write(writeBuffer, 0, count);
		}

		public void Write(String buffer)
		{
			if (null == buffer) 
				throw new ArgumentNullException();
		}
	}
}
