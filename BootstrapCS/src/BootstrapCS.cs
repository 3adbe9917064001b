/*
 * Runs a console robot runtime that accepts a program over TCP, stores its files in a per-instance
 * temp folder and executes them in a separate AppDomain. Main picks an instance number from the
 * count of same-named processes, Configure sets the address and port, and Start launches the
 * process thread while the main thread loops in startProgram. The process thread answers UDP
 * discovery datagrams and TCP download requests. The threads coordinate through Lock, StartEvent
 * and StopEvent: a download stops the running program, receives files under Lock, then sets
 * StartEvent so the main loop loads and runs the new files.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.Security;
using System.Security.Permissions;
using System.IO;
using System.Collections;
using System.Text;

namespace Selnovia
{
	/// <summary>
	/// Created inside the robot AppDomain through CreateInstanceAndUnwrap, so the host holds a
	/// remoting proxy and every robot assembly it loads stays in that domain until the domain is
	/// unloaded.
	/// </summary>
	public class RobotLoader : MarshalByRefObject
	{
		/// <summary>
		/// Main program plus optional init.dll run before it and exit.dll run after; each stays
		/// null when its file is absent or fails to load.
		/// </summary>
		IRobot robot, init, exit;

		string filePath;

		public RobotLoader ()
		{
		}
		
		/// <summary>
		/// Resets all three scripts, then scans the folder: init.dll and exit.dll are loaded only
		/// when a listed path contains that name, while main.dll is always attempted. Each assembly
		/// must define Selnovia.GeneratedRobot implementing IRobot. Errors are printed and
		/// swallowed, so after a failure robot may be null and Run skips it.
		/// </summary>
		public void Load (string path)
		{
			try {
				robot = null;
				init = null;
				exit = null;
				
				filePath = path;
				string[] files = Directory.GetFiles (filePath);
				foreach (string file in files) {
					if (file.Contains ("init.dll")) {
						Assembly myAssembly = Assembly.LoadFrom (path + "/init.dll");
						System.Type type = myAssembly.GetType ("Selnovia.GeneratedRobot");
						init = (IRobot)Activator.CreateInstance (type);
						
					} else if (file.Contains ("exit.dll")) {
						Assembly myAssembly = Assembly.LoadFrom (path + "/exit.dll");
						System.Type type = myAssembly.GetType ("Selnovia.GeneratedRobot");
						exit = (IRobot)Activator.CreateInstance (type);
					}
				}
								
				// A missing main.dll raises FileNotFoundException, caught below, leaving robot
				// null.
				Assembly assembly = Assembly.LoadFrom (path + "/main.dll");
				System.Type rtype = assembly.GetType ("Selnovia.GeneratedRobot");
				robot = (IRobot)Activator.CreateInstance (rtype);	
			} catch (FileNotFoundException e) {
				Console.WriteLine ("Unable to locate " + path + "/main.dll");
				Console.WriteLine(e.Message);
			} catch (DirectoryNotFoundException e) {
				Console.WriteLine ("Directory Not Found Exception 0x{0}: {1}", "D031", e.Message);
			} catch (Exception e) {
				Console.WriteLine ("Exception 0x{0}: {1}", "D035", e.Message);
			}
		}
		
		/// <summary>
		/// Runs init, main and exit in that order, each with Init then Run and short pauses
		/// between; this blocks the caller, so startProgram stays here until all scripts return.
		/// </summary>
		public void Run ()
		{			
			if (init != null) {
				Console.WriteLine ("\nRunning init script");
				init.Init();
				Thread.Sleep(500);
				init.Run();
				Thread.Sleep(1500);
			}
			
			if (robot != null) {
				Console.WriteLine ("\nRunning Robot in " + AppDomain.CurrentDomain.FriendlyName);
				robot.Init();
				Thread.Sleep(500);
				robot.Run();
				Thread.Sleep(1000);
			}
			
			if (exit != null) {
				Console.WriteLine ("\nRunning exit script");
				exit.Init();
				Thread.Sleep(500);
				exit.Run();
			}
		}
		
		/// <summary>
		/// Only the main robot is asked to stop; init and exit scripts get no signal.
		/// </summary>
		public void Stop ()
		{						
			if (robot != null) {
				robot.Stop();
			}
		}
		
		/// <summary>
		/// A zero InitialLeaseTime set while the lease is still initial gives an infinite lease, so
		/// the host's proxy does not expire during a long run.
		/// </summary>
		public override object InitializeLifetimeService () 
		{
			ILease lease = (ILease) base.InitializeLifetimeService(); 
			if (lease.CurrentState == LeaseState.Initial) 
			{ 
				lease.InitialLeaseTime = TimeSpan.Zero; 
			} 
			return lease; 
		}
	}
	
	public class BootstrapCS
	{
		/// <summary>
		/// Chunk size in bytes for reading file bodies.
		/// </summary>
		public const int MTU = 1400;
		/// <summary>
		/// Buffer size for command messages and discovery datagrams.
		/// </summary>
		public const int MAX_SIZE = 256;
		public const int WAIT_TIME = 1;
		public const int MAX_TIME = 10;

		// Socket global variables
		static int basePort = 22220;
		/// <summary>
		/// Used for both the UDP discovery socket and the TCP server; Configure may replace it.
		/// </summary>
		static int listenPort = basePort;
		static Thread listener;
		static Socket server, client, bCast;
		static NetworkStream stream;
		
		// AppDomain global variables
		static AppDomain robotDomain;
		static RobotLoader loader;
		/// <summary>
		/// Held for a whole load-and-run and for a whole download, so files are never written while
		/// startProgram is loading or running them.
		/// </summary>
		static object Lock;
		/// <summary>
		/// Auto-reset and created signalled, so the first startProgram call proceeds at once; later
		/// set after a download or on ENTER.
		/// </summary>
		static EventWaitHandle StartEvent;
		/// <summary>
		/// Set by startProgram when a run ends or its wait times out; awaited by stopProgram.
		/// </summary>
		static EventWaitHandle StopEvent;

		static bool done = false;
		/// <summary>
		/// True from a completed Load until unloadDomain; stopProgram only calls into the loader
		/// while it is set.
		/// </summary>
		static bool domainLoaded;
		/// <summary>
		/// Count of same-named processes including this one, so 1 for the first instance; offsets
		/// the default port and the temp folder name.
		/// </summary>
		static int windowNum;
		static IPAddress ipAddress;
		static string name;
		/// <summary>
		/// Mark that the current download delivered init.dll or exit.dll, so deleteFiles keeps
		/// them.
		/// </summary>
		static bool init;
		static bool exit;
		static DirectoryInfo folder;
		
		/// <summary>
		/// Unloading the domain discards the robot assemblies loaded in it, releasing them so the
		/// next download can overwrite the DLLs.
		/// </summary>
		public static void unloadDomain ()
		{
			Console.WriteLine ("Program Stopped");
			domainLoaded = false;
			AppDomain.Unload (robotDomain);
			GC.Collect ();
		}

		// Find main.dll in the download folder
		// Set up app domain, allow for dynamic loading of main.dll
		public static bool startProgram ()
		{
			// Waits up to one second for StartEvent; on timeout it still sets StopEvent and
			// returns true, so Start's loop simply polls again.
			if (StartEvent.WaitOne (1000, false)) {
				lock (Lock) {
					// Setup new application domain
					AppDomainSetup robotDomainSetup = new AppDomainSetup();
					robotDomainSetup.ApplicationBase = Environment.CurrentDirectory;
					robotDomainSetup.DisallowBindingRedirects = false;
					robotDomainSetup.DisallowCodeDownload = true;
					robotDomainSetup.ConfigurationFile =
						AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
					// Lets the child domain resolve runtime assemblies that the robot DLLs
					// reference.
					robotDomainSetup.PrivateBinPath = "/Library/Selnovia/Runtime/";

					robotDomain = AppDomain.CreateDomain ("RobotDomain", null, robotDomainSetup);
					robotDomain.AppendPrivatePath ("/Library/Selnovia/Runtime/");
					AppDomain.CurrentDomain.AppendPrivatePath ("/Library/Selnovia/Runtime/");

					// Create the robot loader inside the new app domain
					loader = (RobotLoader)robotDomain.CreateInstanceAndUnwrap (
						Assembly.GetEntryAssembly ().FullName,
						(typeof(RobotLoader).FullName));
					loader.InitializeLifetimeService ();

					try {
						// Load and Run execute inside the child domain and Run blocks until the
						// scripts finish; Lock is held throughout, so a pending download waits
						// here after stopProgram has stopped the robot.
						loader.Load (folder.FullName);
						
						domainLoaded = true;
						
						loader.Run ();
						
						unloadDomain ();
					} catch (ThreadAbortException e) {
						Console.WriteLine("Thread Exception 0x{0}: {1}", "D08A", e.Message);
						unloadDomain ();
						return true;
					} catch (Exception e) {
						Console.WriteLine ("Exception 0x{0}: {1}", "D091", e.Message);
						unloadDomain ();
						return true;
					}
				}
				// Tells stopProgram the run has ended and the domain is unloaded.
				StopEvent.Set ();
			} else {
				StopEvent.Set ();
			}

			return true;
		}

		// If the robot program is running
		// Stop the robot and wait for the app domain to be unloaded
		public static bool stopProgram ()
		{
			// Returns true when nothing is loaded; otherwise asks the robot to stop and waits up
			// to ten seconds for StopEvent, returning false on timeout. An exception from the
			// proxy is printed and still counts as stopped.
			bool stopped = true;
			try {
				if (domainLoaded) {
					loader.Stop ();
					stopped = StopEvent.WaitOne (10000, false);
				}
			} catch (Exception e) {
				Console.WriteLine("Exception 0x{0}: {1}", "D0C0", e.Message);
			}
			return stopped;
		}

		/// <summary>
		/// Resolves filename against the download folder and throws unless the result lies under
		/// it; the trailing separator keeps the prefix test exact, so with folder /tmp/x the name
		/// ../x2/a.dll resolves to /tmp/x2/a.dll and fails because /tmp/x/ is not its prefix.
		/// </summary>
		private static string downloadPath (string filename)
		{
			string baseDir = Path.GetFullPath (folder.FullName);
			if (!baseDir.EndsWith (Path.DirectorySeparatorChar.ToString ())) {
				baseDir += Path.DirectorySeparatorChar;
			}
			string full = Path.GetFullPath (Path.Combine (baseDir, filename));
			if (!full.StartsWith (baseDir, StringComparison.Ordinal)) {
				throw new UnauthorizedAccessException ("Path is outside the download folder: " + filename);
			}
			return full;
		}

		/// <summary>
		/// Creates the file, sends "transmit" to request the body, then reads MTU-sized chunks
		/// until size bytes arrive or the stream ends. Returns the byte count, or -1 if the file
		/// cannot be created; receiveFiles compares the count with size.
		/// </summary>
		public static int receiveAscii (string filename, int size)
		{
			int received = 0;
			int recvByte;
			byte[] data = new byte[MTU];
			string ascii;
			
			string file;
			
			StreamWriter writeFile;
					
			try {
				file = downloadPath (filename);
				writeFile = File.CreateText (file);
			} catch (Exception e) {
				Console.WriteLine("Exception {0}: {1}", "D0BD", e.Message);
				return -1;
			}
			
			try {
				stream.Write (System.Text.Encoding.ASCII.GetBytes ("transmit"), 0, 8);
				
				// Read what is returned
				// return the number of bytes read
				while (received < size && (recvByte = stream.Read (data, 0, MTU)) > 0) {
					// Encoding.ASCII turns any byte above 127 into '?', so this path suits text
					// only.
					ascii = System.Text.Encoding.ASCII.GetString (data, 0, recvByte);
					writeFile.Write (ascii);
					// A chunk can carry the count past size when more arrives; e.g. size 1000 with
					// one 1400-byte read records 1400.
					received += recvByte;
				}
				
				writeFile.Close ();
			} catch (IOException e) {
				Console.WriteLine ("IO Exception {0}: {1}", "D0D3", e.Message);
			} catch (Exception e) {
				Console.WriteLine ("Exception {0}: {1}", "D0D7", e.Message);
			}

			return received;
		}
		
		/*
		 * Allow for the Binary receiving of files
		 * 
		 * returns number of bytes received, or -1 if the file could not be created
		 */
		public static int receiveBinary (string filename, int size)
		{
			int received = 0;
			int recvByte;
			byte[] data = new byte[MTU];
			
			string file;
			
			FileStream fs;
			try {
				file = downloadPath (filename);
				fs = new FileStream (file, FileMode.Create);
			} catch (Exception e) {
				Console.WriteLine("Exception {0}: {1}", "D0E9", e.Message);
				return -1;
			}
			
			// Closing writer and stream in finally releases the file even when reading fails.
			BinaryWriter writeFile;
			try {
				writeFile = new BinaryWriter (fs);
			} catch (Exception e) {
				Console.WriteLine("Exception {0}: {1}", "D0F0", e.Message);
				fs.Close ();
				return -1;
			}
			
			try {
				// 8 is the byte length of "transmit".
				stream.Write (System.Text.Encoding.ASCII.GetBytes ("transmit"), 0, 8);
				
				// Read what is returned
				// return the number of bytes read
				while (received < size && (recvByte = stream.Read (data, 0, MTU)) > 0) {
					// Write the binary data
					writeFile.Write (data, 0, recvByte);
					// Unlike the ASCII path, bytes are written unchanged.
					received += recvByte;
				}
			} catch (IOException e) {
				Console.WriteLine ("IO Exception {0}: {1}", "D104", e.Message);
			} catch (Exception e) {
				Console.WriteLine ("Exception {0}: {1}", "D108", e.Message);
			} finally {
				writeFile.Close ();
				fs.Close ();
			}
			return received;
		}

		// Allow downloading files one at a time or all at once
		public static void receiveFiles ()
		{
			int ind1, ind2, recvByte;
			int total = 0, size = 0, received = 0;
			string filename, ascii;
			byte[] data = new byte[MAX_SIZE];

			// Reset per download so deleteFiles removes init.dll and exit.dll from earlier
			// downloads unless they arrive again.
			init = false;
			exit = false;

			try {
				// Each read is treated as one header "TYPE:size;filename", e.g.
				// "BINARY:2048;main.dll" gives size 2048 and filename main.dll; the loop ends on
				// "End download", an unknown type or end of stream.
				while ((recvByte = stream.Read (data, 0, MAX_SIZE)) > 0) { 
					ascii = System.Text.Encoding.ASCII.GetString (data, 0, recvByte);	
					
					if (ascii.StartsWith ("BINARY")) {						
						ind1 = ascii.IndexOf (":");
						ind2 = ascii.IndexOf (";");
						
						size = Convert.ToInt32 (ascii.Substring (ind1 + 1, ind2 - ind1 - 1));
						filename = ascii.Substring (ind2 + 1);
						
						Console.WriteLine ("FILE: {0}, {1}", size, filename);
												
						received = receiveBinary (filename, size);
						
					} else if (ascii.StartsWith ("ASCII")) {						
						ind1 = ascii.IndexOf (":");
						ind2 = ascii.IndexOf (";");
						
						size = Convert.ToInt32 (ascii.Substring (ind1 + 1, ind2 - ind1 - 1));
						filename = ascii.Substring (ind2 + 1);
						
						Console.WriteLine ("FILE: {0}, {1}", size, filename);
						
						received = receiveAscii (filename, size);
					} else if (ascii.StartsWith ("End download")) {						
						deleteFiles ();
						Console.WriteLine ("Download complete");
						break;
					} else {
						Console.WriteLine ("Error - Unknow transfer type\n");
						break;
					}
					
					// A mismatch sends an error text to the peer; a match acknowledges the file
					// and, for init.dll or exit.dll, marks it as kept.
					if (received != size) {
						Console.WriteLine ("Received file size of {0} is not consistant with reported file size of {1}.\n" +
							 			   "File may be corrupt\n", received, size);
						ascii = "Error Receiving File";
					} else {		
						if (filename == "init.dll") {
							init = true;
						} else if (filename == "exit.dll") {
							exit = true;
						}
						ascii = "Received File: " + ascii.Substring (ind2 + 1);
					}
					
					byte[] message = System.Text.Encoding.ASCII.GetBytes (ascii);
					// ASCII encodes one byte per character, so the string length equals the byte
					// count.
					stream.Write (message, 0, ascii.Length);
				}
			} catch (IOException e) {
				Console.WriteLine ("IO Exception {0}: {1}", "D152", e.Message);
			} catch (Exception e) {
				Console.WriteLine ("Exception {0}: {1}", "D156", e.Message);
			}		
		}
		
		/// <summary>
		/// Removes init.dll and exit.dll unless this download supplied them, so RobotLoader.Load
		/// does not run stale scripts; returns false if either deletion threw.
		/// </summary>
		private static bool deleteFiles ()
		{
			bool deleted = true;

			Console.WriteLine ("Cleaning old files...");
			if (!init) {
				try {
					File.Delete (folder.FullName + "/init.dll");
				} catch (DirectoryNotFoundException) {
					Console.WriteLine ("Unable to remove init.dll - The path is invalid");
					deleted = false;
				} catch (IOException) {
					Console.WriteLine ("Unable to remove init.dll - The file is in use");
					deleted = false;
				} catch (UnauthorizedAccessException) {
					Console.WriteLine ("Unable to remove init.dll - caller does not have the required permission");
					deleted = false;
				} catch (Exception) {
					Console.WriteLine ("Unable to remove init.dll - Unkown exception");
					deleted = false;
				}
			}

			if (!exit) {
				try {
					File.Delete (folder.FullName + "/exit.dll");
				} catch (DirectoryNotFoundException) {
					Console.WriteLine ("Unable to remove exit.dll - The path is invalid");
					deleted = false;
				} catch (IOException) {
					Console.WriteLine ("Unable to remove exit.dll - The file is in use");
					deleted = false;
				} catch (UnauthorizedAccessException) {
					Console.WriteLine ("Unable to remove exit.dll - caller does not have the required permission");
					deleted = false;
				} catch (Exception) {
					Console.WriteLine ("Unable to remove exit.dll - Unkown exception");
					deleted = false;
				}
			}

			return deleted;
		}

		// Read ascii data from Factory
		// Process based off recieved comand
		// Send command and files to bootstrap
		public static void handleNetworkConnection ()
		{
			int recvByte;
			byte[] data = new byte[MAX_SIZE];
			string ascii = null;

			try {
				// Reads one command; only the exact text "New download" is acted on.
				recvByte = stream.Read (data, 0, MAX_SIZE);

				if (recvByte > 0) {
					ascii = System.Text.Encoding.ASCII.GetString (data, 0, recvByte);	
	
					if (ascii == "New download") {
						Console.WriteLine ("New download");
						// The running program must stop first; otherwise an error text is sent and
						// no files are received.
						if (stopProgram () == true) {
							// Holding Lock keeps startProgram from loading files while they are
							// being written.
							lock (Lock) {
								ascii = "Start download";
								Console.WriteLine (ascii);
		
								data = System.Text.Encoding.ASCII.GetBytes (ascii);
								stream.Write (data, 0, ascii.Length);
								
								receiveFiles ();
								
							}
							// Wakes the main loop to load and run the new files.
							StartEvent.Set ();
						} else {
							ascii = "Error halting program\n";
							data = System.Text.Encoding.ASCII.GetBytes (ascii);
							stream.Write (data, 0, ascii.Length);
						}
					}
					else {
						Console.WriteLine ("Unknown message: {0}", ascii); 
					}
				}
			
			}
			catch (IOException e) {
				Console.WriteLine ("IO Exception {0}: {1}", "D18D", e.Message);
			} catch (Exception e) {
				Console.WriteLine ("Exception {0}: {1}", "D191", e.Message);
			}
		}

		// Setup Bootstrap listener
		public static void process ()
		{
			// Refilled every pass because Socket.Select removes sockets that are not ready.
			ArrayList list = new ArrayList ();
			// Discovery reply: "rrT/Name:" followed by the runtime title.
			StringBuilder nameReply = new StringBuilder ("rrT/Name:", 50);
			int port = basePort + windowNum;
			byte[] data = new byte[MAX_SIZE];

			nameReply.Append (name);
			
			try {
				// Per-instance folder, e.g. Selnovia/Runtime2 under the temp path for the second
				// instance.
				folder = Directory.CreateDirectory (Path.GetTempPath () + "Selnovia/Runtime" + windowNum);

				byte[] message;
				EndPoint remoteEP = new IPEndPoint (IPAddress.Any, 0);

				bCast = new Socket (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				bCast.Bind (new IPEndPoint (ipAddress, listenPort));


				// Create a Socket that will listen for incoming connections.
				server = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				server.Bind (new IPEndPoint (ipAddress, listenPort));
				server.Listen (5);

				Console.WriteLine ("Waiting for connections on port " + listenPort);

				while (!done) {
					// Wait up to one second for a connection or a
					// discovery request.
					list.Add (server);
					list.Add (bCast);

					// Timeout is in microseconds, so one second; keys are polled after each wait.
					Socket.Select (list, null, null, 1000000);
					
					while (Console.KeyAvailable) {
						ConsoleKeyInfo key = Console.ReadKey (true);
						// ESC stops a running program or, when none is loaded, shuts the runtime
						// down; ENTER releases StartEvent.
						if (key.Key == ConsoleKey.Escape) {
							if (domainLoaded) {
								stopProgram ();
							} else {
								Stop ();
							}
						}else if (key.Key == ConsoleKey.Enter) {
							StartEvent.Set ();
						}
					}

					// One socket is served per pass, and each TCP connection handles a single
					// command before it is closed.
					if (list.Contains (server)) {
						client = server.Accept ();
						Console.WriteLine ("Connected to " + ((IPEndPoint)client.RemoteEndPoint).Address);
			
						// Create a network stream object that will be
						// used for all communication over the connection.
						//
						// "Own" will close the socket when closed.
						stream = new NetworkStream (client, true);
						
						handleNetworkConnection ();		
					
						stream.Close();
						client = null;
						Console.WriteLine("Connection Closed!");
					} else if (list.Contains(bCast)) {
						// Any datagram is answered with the name reply, sent back to its sender.
						int ret = bCast.ReceiveFrom (data, MAX_SIZE, SocketFlags.None, ref remoteEP);
						if (ret > 0) {
							Console.WriteLine (System.Text.Encoding.ASCII.GetString (data, 0, ret));
							message = System.Text.Encoding.ASCII.GetBytes (nameReply.ToString ());
							bCast.SendTo (message, remoteEP);
						}
					}
				}

				server.Close ();
				
			} catch (SocketException e) {
				Console.WriteLine ("SocketException 0x{0}: {1}", "D1BA", e.Message);
			} catch (Exception e) {
				Console.WriteLine ("Exception 0x{0}: {1}", "D1BE", e.Message);
			} finally {
				// Stop listening for new clients.
				if (server != null) server.Close ();
			}
		}
		
		// Clean exit
		private static void Stop ()
		{
			// Setting done ends the process loop and the loops in Start; stopProgram halts any
			// running robot.
			Console.WriteLine ("\nRuntime is shutting down...");
			// Halt while/domain loop
			done = true;
			stopProgram ();
		}

		// Setup new Thread
		// Start runtime process
		private static void Start ()
		{
			// Created before the listener starts because process and handleNetworkConnection use
			// them.
			Lock = new Object ();
			StartEvent = new AutoResetEvent (true);
			StopEvent = new AutoResetEvent (false);
			
			listener = new Thread(new ThreadStart(process));
			listener.Start ();
			
			ConsoleKeyInfo key;
			
			Console.WriteLine("Press ENTER to start robot, ESC to stop robot");
			// Waits for ENTER before the first run, then repeats startProgram until done, each
			// call waiting up to one second for StartEvent.
			do {
				key = Console.ReadKey (true);
			} while (!done && key.Key != ConsoleKey.Enter);
			do{
			} while (!done && startProgram());
		}
		
		/// <summary>
		/// Draws a box sized to the name: four stars plus one per character on the top and bottom
		/// lines.
		/// </summary>
		private static void PrintTitle ()
		{
			Console.Clear ();
			Console.Write ("****");
			for(int i = 0; i < name.Length; i++) {
				Console.Write ("*");
			}
			Console.WriteLine("\n* {0} *", name);
			for(int i = 0; i < name.Length; i++) {
				Console.Write ("*");
			}
			Console.WriteLine ("****\n");
		}
		
		private static void Configure ()
		{
			name = "LOCAL robotRuntime  " + windowNum;
			PrintTitle ();
			
			Console.WriteLine ("    C) Configure");
		    Console.WriteLine ("ENTER) Use defaults");
			Console.Write ("Configure runtime settings?");
			ConsoleKeyInfo key;
			do {
				key = Console.ReadKey (true);
			} while (key.Key != ConsoleKey.C && key.Key != ConsoleKey.Enter);
			
			if (key.Key == ConsoleKey.C) {
				Console.Write ("\n\nEnter runtime title: ");
				name = Console.ReadLine ();					
				Console.Write ("\n");
			
				Console.WriteLine ("    L) Local");
				Console.WriteLine ("    R) Remote");
				Console.Write ("Accept local or remote connections: ");
			    do {
					key = Console.ReadKey (true);
				} while (key.Key != ConsoleKey.L && key.Key != ConsoleKey.R);
			    if (key.Key == ConsoleKey.R) {
			    IPHostEntry ipHost = Dns.Resolve (Dns.GetHostName ());
					Console.WriteLine ("\n");
					// Normally only want IP4 addresses
					for (int i = 0; i < ipHost.AddressList.Length; ++i) {
						Console.WriteLine ("{0}) {1}", i + 1, ipHost.AddressList [i]);
					}
				
					Console.WriteLine ("Select IP address: ");
				    do {
						key = Console.ReadKey (true);
					} while (key.Key <= ConsoleKey.D0 || ConsoleKey.D0 + ipHost.AddressList.Length < key.Key);
					ipAddress = ipHost.AddressList[key.Key - ConsoleKey.D0 - 1];
				} else {
				Console.Write ("\n");
					ipAddress = IPAddress.Parse("127.0.0.1");
				}
				
				Console.Write ("\nEnter PORT number: ");
				// Repeats until the input parses as an integer.
				while (true) {
					try {
						string input = Console.ReadLine ();
						listenPort = Convert.ToInt32 (input);
					} catch (FormatException e) {
						Console.WriteLine (e.Message);
						Console.Write ("Please enter a valid PORT number: ");
						continue;
					} break;
				}
			} else {
				ipAddress = IPAddress.Parse ("127.0.0.1");
				listenPort = basePort + windowNum;
			}
			
			PrintTitle();
		}

		// Run processing thread
		// Start domain, init, and main assemblies
		static void Main (string[] args)
		{
		    System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess ();
		    String procName = process.ProcessName;
		    // The count includes this process, so a sixth concurrent instance gets 6 and exits.
		    windowNum = System.Diagnostics.Process.GetProcessesByName (procName).Length; // Get number of Runtime instances already launched
		    if (windowNum > 5)
		    {
		        Console.WriteLine ("Max number of concurrent runtimes reached");
		        Console.ReadLine ();
		        return;
		    }

		    // Configure server and runtime name
		    Configure ();

		    // Start runtime process
		    Start ();
		}
	}
}
