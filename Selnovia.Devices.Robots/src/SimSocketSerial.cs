using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.IO.Ports;

namespace Selnovia.Devices.Robots
{
	public class SimSocketSerial
	{
		private int dataBits = 8;

		// socket objects
		private Socket socket;
		private ArrayList fd_r;
		private EndPoint remoteEP;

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
			// A UDP socket is never connected, so open is the isOpen field, set once the socket is
			// bound; the buffer-size setters check it too.
			get { return isOpen; }
		}
		
		public int ReadTimeout
		{
			set { readTimeout = value; }
			get { return readTimeout; }
		}

		public int WriteTimeout
		{
			set { writeTimeout = value; }
			get { return writeTimeout; }
		}

		public int WriteBufferSize
		{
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
		/// Default constructor for serial port
		/// </summary>
		public SimSocketSerial()
		{
			//set defaults property values
			portName = "localhost:23456";
			dataBits = 8;
			baudrate = 0;
			stopBits = StopBits.One;
			parity = Parity.None;
			encoding = Encoding.UTF8;
			handshake = Handshake.None;
			rtsEnable = false;
			dtrEnable = false;
			isOpen = false;
			// Timeouts are given in microseconds, as Socket.Select expects; 500000 is half a
			// second.
			writeTimeout = 500000;
			readTimeout = 500000;
			writeBufferSize = 4096;
			readBufferSize = 4096;

			writeBuffer = new Byte[writeBufferSize];
			readBuffer = new Byte[readBufferSize];		
		}


		/// <summary>
		/// The finalizer closes the socket.
		/// </summary>
		~SimSocketSerial()
		{
			Close();
		}

		/// <summary>
		/// Opens serialport
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Thrown if the portName is missing the ':' separator between host and port.
		/// </exception> 
		/// <exception cref="FormatException">
		/// Thrown if the port part of the portName is not a parsable integer.
		/// </exception> 
		/// <exception cref="System.InvalidOperationException">
		/// Thrown if the port is already opened for read-write and it is not closed
		/// properly.
		/// </exception> 
		public void Open()
		{
			// parse tcpPortName and make sure that the textual port number
			// is parsed into integer
			
			string[] tokens = portName.Split(':');

			// Only the port token after the first colon is used. An address without a colon throws
			// here, before any socket is created.
			if (tokens.Length < 2)
				throw new System.ArgumentOutOfRangeException();	

			if (socket != null && socket.Connected)
				throw new System.InvalidOperationException();

			IPEndPoint ipLocalEndPoint;
			int port = System.Convert.ToInt32(tokens[1]);
			
			// The host is resolved, so an unknown name throws, but the socket binds to
			// IPAddress.Any whatever host was resolved.
			Dns.GetHostEntry(tokens[0]);

			ipLocalEndPoint = new IPEndPoint(IPAddress.Any, port);
			
			//Server
			IPEndPoint ipRemoteEndPoint = new IPEndPoint(IPAddress.Any, port);

			// open UDP socket
			socket = new Socket(ipLocalEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);

			// Bind failures are only logged. The socket is left unbound, and later Read and Write
			// calls will fail.
			try
			{
				// bind to the specified port
				socket.Bind(ipLocalEndPoint);
	
				remoteEP = ipRemoteEndPoint;
				isOpen = true;
			}
			catch (Exception e)
			{
				System.Console.WriteLine("Socket error: " + e.ToString());
			}

			// array list for socket monitoring
			fd_r = new ArrayList();
		}

		public void Close()
		{
			if(socket != null)
				socket.Close();
			isOpen = false;
		}

		public long Read(Byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException();
			if ((offset + count) > buffer.Length)
				throw new ArgumentException();
			if (offset < 0 || count < 0)
				throw new ArgumentOutOfRangeException();

			// Wait for message by monitorig network socket
			fd_r.Clear();
			fd_r.Add(socket);
			Socket.Select(fd_r, null, null, readTimeout);

			if (fd_r.Count <= 0)
			{
				throw new TimeoutException();
			}

			// ReceiveFrom overwrites remoteEP with the sender, so replies are sent to whoever sent
			// the last datagram. A datagram longer than count raises a SocketException.
			int result = socket.ReceiveFrom(readBuffer, 0, count, SocketFlags.None, ref remoteEP);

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

			// copy bytes to the local buffer
			Array.Copy(buffer, offset, writeBuffer, 0, count);

			// send block
			socket.SendTo(writeBuffer, 0, count, SocketFlags.None, remoteEP);
		}
	}
}
