/*
 * Talks to a tracked robot over a serial port, using short ASCII commands that end in a carriage
 * return. configure opens the port, starts a background reader thread and sends the start-up
 * commands. After that, each due call to activate polls power and sensor data, decodes the bytes
 * stored by the reader thread into the cliff and IR arrays, and resends the drive, beeper and LED
 * settings held in the properties. Every command is built in the shared _command buffer and sent
 * with ThreadedWrite. cleanUp stops the actuators before ending the thread and closing the port,
 * so configure has to run before activate or cleanUp.
 */
using System;
using System.Threading;
using Selnovia.IO.Ports;

namespace Selnovia.Devices.Robots
{
	// This class extends Robot to support the per robot specific communications code and enables that code to work in the CS-HSMP software system.
	public class TrackBot : Robot
	{
		
		private object _thisLock;
		private Selnovia.IO.Ports.SerialPort _serialPort;
		private double _scanRate;
		private double _previousScanTime;
		private bool running;
		private System.Threading.Thread _serialThread;
		private bool _beeper;
		private string _name;

		/// <summary>
		/// Every command builder overwrites this one buffer and sends only its first few bytes.
		/// Eight bytes is the longest command, used for enabling sensors and for turning the beeper
		/// on.
		/// </summary>
		private byte[] _command = new byte[8];
		/// <summary>
		/// Filled by asyncSerial with the bytes of a 'V', 'P' or 'S' reply that come after its
		/// letter, cut off at each array's length.
		/// </summary>
		private byte[] _versionData = new byte[12];
		private byte[] _powerData = new byte[4];
		private byte[] _IRData = new byte[4];
		private bool _dataInteg = true;
		
		/// <summary>
		/// Cliff flags come from the first IR byte. IR flags 0 to 3 come from the first power byte,
		/// and flags 4 to 7 from the second IR byte.
		/// </summary>
		private bool[] _cliffSensors = new bool[4];
		private bool[] _irSensors = new bool[8];
		/// <summary>
		/// LED states in the order setLEDS takes them: forward port, forward starboard, aft port,
		/// aft starboard.
		/// </summary>
		private int[] _ledControl = new int[4] ;
		
		/// <summary>
		/// [0] is the straight speed and [1] the turn speed that updateIO passes to setDriveSpeed
		/// on each scan.
		/// </summary>
		private double[] _driveSpeed = new double[2] ;
		

		public TrackBot ()
		{
			this._thisLock = new object ();
			_scanRate = .1;
			_previousScanTime = System.DateTime.Now.Ticks * 1e-7;
		}


		public void activate ()
		{
			// Runs updateIO only when at least _scanRate seconds separate now from the last scan.
			// Times are seconds taken from 100 ns ticks, and Math.Abs also lets a clock that moved
			// backwards trigger a scan.
			if (Math.Abs (_previousScanTime - System.DateTime.Now.Ticks * 1e-7) >= _scanRate) {
				_previousScanTime = System.DateTime.Now.Ticks * 1e-7;
				updateIO ();
			}
		}

		public override void cleanUp ()
		{
			// Actuators are stopped first, while the port is still open.
			stopActuators ();
			System.Console.Write (" TrackBot Version: ");
			// Prints the 12 bytes of the last version reply as characters. If no reply arrived,
			// these bytes are still zero.
			for (int i = 0; i < _versionData.Length; i++) {
				System.Console.Write ((char)_versionData [i]);
			}
			System.Console.WriteLine ("  ");
			// Clearing running ends the reader loop once its current read returns. Join waits at
			// most 250 ms, and the port is then closed regardless.
			running = false;
			_serialThread.Join (250);
			_serialPort.Close ();
			
		}

		public void configure (string device, int speed, double scanRate)
		{
			// The period can only lengthen from its 0.1 s default. A value of 0.05 keeps 0.1,
			// while 0.5 replaces it.
			if (scanRate >= this._scanRate) {
				this._scanRate = scanRate;
			}
			
			_serialPort = new Selnovia.IO.Ports.SerialPort ();
			_serialPort.PortName = device;
            _serialPort.BaudRate = speed;
			_serialPort.ReadTimeout = 500;
			// An open failure is only printed. The reader thread and the start-up commands still
			// run, and their read and write errors are caught and printed.
			try {
				_serialPort.Open ();
			} catch {
				System.Console.WriteLine (" Serial Open error:: Serial Port not connected" );
			} 
			running = true;
			// A background thread does not keep the process alive if cleanUp never runs.
			this._serialThread = new System.Threading.Thread (new ThreadStart (this.asyncSerial));
			this._serialThread.IsBackground = true;
			this._serialThread.Start ();
			
			// The version reply is stored only if the reader thread is already reading, so this
			// wait lets the thread start before the query goes out.
			System.Threading.Thread.Sleep (200);
			
			// Start-up order is the version query, the sensor enables, IR range 1 for sensor 0,
			// and then cliff range 1, with 10 ms gaps between the commands.
			pollVersion ();
			enableIRandCliff ();
			System.Threading.Thread.Sleep (10);
      setIRRange (0, 1);
			System.Threading.Thread.Sleep (10);
      setCliffRange (4, 1);

		}
		
		
		private void parseIR ()
		{
			// Uses the low four bits of the second IR byte, most significant first. For example,
			// 0x0A sets _irSensors[4] and [6] and clears [5] and [7].
			_irSensors [4] = (0x08 & this._IRData [1]) != 0;
			_irSensors [5] = (0x04 & this._IRData [1]) != 0;
			_irSensors [6] = (0x02 & this._IRData [1]) != 0;
			_irSensors [7] = (0x01 & this._IRData [1]) != 0;
			
			// The low four bits of the first IR byte map to the four cliff sensors in the same
			// way. The upper bits are ignored.
			_cliffSensors [0] = (0x08 & this._IRData [0]) != 0;
			_cliffSensors [1] = (0x04 & this._IRData [0]) != 0;
			_cliffSensors [2] = (0x02 & this._IRData [0]) != 0;
			_cliffSensors [3] = (0x01 & this._IRData [0]) != 0;
		}
		
		private void pollIR ()
		{
			    // Sends "?S" and a carriage return. asyncSerial stores the reply, tagged 'S', in
			    // _IRData.
			    _command [0] = 0x3F; //?
				_command [1] = 0x53; //S
		    	_command [2] = 0x0D; //13 cr

			    try {
					this._serialPort.ThreadedWrite (_command, 0, 3);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 

			
		}
		
		private void pollVersion ()
		{
				// The 'V' reply fills _versionData, which cleanUp prints.
				_command [0] = 0x3F; //?
				_command [1] = 0x56; //V
		    	_command [2] = 0x0D; //13 cr

			    try {
					this._serialPort.ThreadedWrite (_command, 0, 3);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 
		}
		
		
		private void parsePower ()
		{
			// Only the first power byte is used. Its low four bits become IR flags 0 to 3, with
			// bit 3 going to index 0.
			_irSensors [0] = (0x08 & this._powerData [0]) != 0;
			_irSensors [1] = (0x04 & this._powerData [0]) != 0;
			_irSensors [2] = (0x02 & this._powerData [0]) != 0;
			_irSensors [3] = (0x01 & this._powerData [0]) != 0;
		}
		
		private void pollPower ()
		{
			    // Sends "?P" and a carriage return. The 'P' reply fills _powerData.
			    _command [0] = 0x3F; //?
				_command [1] = 0x50; //P
		    	_command [2] = 0x0D; //13 cr
			    try {
					this._serialPort.ThreadedWrite (_command, 0, 3);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 
		}

    // FW V0.4 Does NOT support Cliff+Sides.  Cliff and Sides are the same.
		public void setCliffRange (int sensorNumber, int range) {
			
      // sensorNumber is not used here. A single "!SPR" command sets the range for the cliff and
      // side sensors together. A range of 1, 2 or 3 sends that digit, and any other value sends
      // '3'.
      System.Console.WriteLine (" Setting cliff Range  FW 0.4");
      
      // sense range must be between 0 and 3
      _command [0] = 0x21; // !
      _command [1] = 0x53; //S
      _command [2] = 0x50; // P
      _command [3] = 0x52; // R
      _command [5] = 0x0D; // CR

      switch (range) {
        case 1:
          _command [4] = 0x31; // 1
          break;
        case 2:
          _command [4] = 0x32; // 2
          break;
        case 3:
          _command [4] = 0x33; // 3
          break;
        default:
          _command [4] = 0x33; // 3
          break;
      }
      
			try {
        this._serialPort.ThreadedWrite (this._command, 0, 6);
      } catch {
			  System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
			} 
		}

		public void setIRRange (int sensorNumber, double range)
		{
			// Sorts the range into a digit. Up to 20 gives 1, above 20 up to 40 gives 2, and above
			// 40 gives 3. For example, configure's setIRRange(0, 1) sends "!PPR1".
			int rangeSetByte = 1; 
			
			if (range <= 20) {
				rangeSetByte = 1;
			} else if (range > 20 && range <= 40) {
				rangeSetByte = 2;
			} else if (range > 40) {
				rangeSetByte = 3;
			}

      // front IR sensors 
      if (sensorNumber <= 3) { 
        // Sensor numbers up to 3, negatives included, address the front sensors with "!PPR".
        // Higher numbers take the else branch, which sends "!SPR", the same bytes setCliffRange
        // sends.
        _command [0] = 0x21; // !
        _command [1] = 0x50; //P
        _command [2] = 0x50; // P
        _command [3] = 0x52; // R
        _command [5] = 0x0D; // CR

        switch ( rangeSetByte ) {
          case 1:
            _command [4] = 0x31;
            break;
          case 2:
            _command [4] = 0x32;
            break;
          case 3:
            _command [4] = 0x33;
            break;
          default:
            _command [4] = 0x33;
            break;
        }
        
        try {
					this._serialPort.ThreadedWrite (this._command, 0, 6);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 
      }
      // side IR sensors == cliff IR sensors in FW V0.4
      else {
        
        System.Console.WriteLine (" Setting Sides Range  FW 0.4.  Note Sides and Cliff are the same in FW0.4");
        
        // sense range must be between 0 and 3
        _command [0] = 0x21; // !
        _command [1] = 0x53; //S
        _command [2] = 0x50; // P
        _command [3] = 0x52; // R
        _command [5] = 0x0D; // CR

        switch ( rangeSetByte ) {
          case 1:
            _command [4] = 0x31;
            break;
          case 2:
            _command [4] = 0x32;
            break;
          case 3:
            _command [4] = 0x33;
            break;
          default:
            _command [4] = 0x33;
            break;
        }
        
        try {
					this._serialPort.ThreadedWrite (this._command, 0, 6);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 
      }
		}
		
		private void enableIRandCliff ()
		{ // issue to robot the instructions to enable IR and Cliff sensors
			
			// IR sensors front
			this._command [0] = 0x21; //!
			// Sends "!PPE240" for the front IR sensors and, 10 ms later, "!SPE255" for the cliff
			// and side sensors. The two are written separately because both refill _command.
			this._command [1] = 0x50; //P
			this._command [2] = 0x50; //P
			this._command [3] = 0x45; //E
			this._command [4] = 0x32; //2
			this._command [5] = 0x34; //4
			this._command [6] = 0x30; //0
			this._command [7] = 0x0D; //13 cr
        
      try {
         this._serialPort.ThreadedWrite (this._command, 0, 8);
			} catch {
				System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
			} 
        
			System.Threading.Thread.Sleep (10);
			
			// Enable Cliff and Sides (which are the same  FW 0.4)
			this._command [0] = 0x21; //!
			this._command [1] = 0x53; //S
			this._command [2] = 0x50; //P
			this._command [3] = 0x45; //E
			this._command [4] = 0x32; //2
			this._command [5] = 0x35; //5
			this._command [6] = 0x35; //5
			this._command [7] = 0x0D; //13 cr
      
      try {
        this._serialPort.ThreadedWrite (this._command, 0, 8);
			} catch {
				System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
			}

		}
		
		private void enableIRSensor (int sensorNumber, bool enabled)
		{
			
		}
		
		private void enableCliffSensor (int sensorNumber, bool enabled)
		{
			
		}
		
		private void updateIO ()
		{
			// Both polls go out before parsing, but the replies are stored by the reader thread.
			// Each parse therefore decodes whatever bytes are in the buffers after the 5 ms waits,
			// and this can still be the previous scan's reply.
			this.pollPower ();
			System.Threading.Thread.Sleep (5);
			this.pollIR ();
			System.Threading.Thread.Sleep (5);
			this.parsePower ();
			System.Threading.Thread.Sleep (5);
			this.parseIR ();
			
			
			// Drive, beeper and LED commands are resent on every due scan whether or not the
			// properties changed, so property writes take effect at the next scan.
			this.setDriveSpeed (_driveSpeed [0], _driveSpeed [1]);
			this.setBeeper (this._beeper);
			this.setLEDS (_ledControl [0], _ledControl [1], _ledControl [2], _ledControl [3]);
		}

		public override string Name {
		  get{return this._name;}
		  set{this._name = value;}
		}

		private void stopActuators ()
		{
			// Zero on both speeds takes setDriveSpeed's first branch, which sends "!MA+00".
			this.setDriveSpeed (0.0, 0.0);
			System.Threading.Thread.Sleep (5);
			this.setBeeper (false);
			this.setLEDS (0, 0, 0, 0);
			
			
		}
		
		public void setBeeper (bool beeperValue)
		{
			// On sends the eight-byte "!CB900" with a carriage return. Off sends the five-byte
			// "!CB0" with a carriage return.
			if (beeperValue) {
				_command [0] = 0x21; //!
				_command [1] = 0x43; //C
				_command [2] = 0x42; //B
				_command [3] = 0x39; //9
				_command [4] = 0x30; //0
				_command [5] = 0x30; //0
				_command [6] = 0x30; //0
				_command [7] = 0x0D; //13 cr
        
        try {
          this._serialPort.ThreadedWrite (this._command, 0, 8);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating");
				}
			} else {
				_command [0] = 0x21; //!
				_command [1] = 0x43; //C
				_command [2] = 0x42; //B
				_command [3] = 0x30; //0
				_command [4] = 0x0D; //13 cr
        
        try {
					this._serialPort.ThreadedWrite (this._command, 0, 5);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 
			}
		}
		
		// One command per LED: "!CN", F(wd) or A(ft), P(ort) or S(tbd), then its state as a digit.
		private void setLEDS (int fwdPort, int fwdStbd, int aftPort, int aftStbd)
		{
			// The state byte is the state plus 0x30, so 0 to 9 become '0' to '9' and other values
			// give a byte that is not a digit. For example, index 2 (aftPort) with state 1 sends
			// "!CNAP1".
			int[] states = { fwdPort, fwdStbd, aftPort, aftStbd };
			for (int i = 0; i < states.Length; i++) {
				_command [0] = 0x21; //!
				_command [1] = 0x43; //C
				_command [2] = 0x4E; //N
				_command [3] = (i < 2 ? (byte)0x46 : (byte)0x41); //F or A
				_command [4] = (i % 2 == 0 ? (byte)0x50 : (byte)0x53); //P or S
				_command [5] = (byte)(states [i] + 0x30);
				_command [6] = 0x0D; //13 cr

				try {
					this._serialPort.ThreadedWrite (this._command, 0, 7);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 
			}
		}
		
		public void setDriveSpeed (double distSpeed, double angleSpeed)
		{
			// Each speed becomes a sign and two digits in the range -10 to 10. Straight speed is
			// scaled by 10 and turn speed by 17, and each is cast to int, which truncates toward
			// zero, before clamping.
			int speedSetByte = 0; //0
			
			// The branches test for exact zeros. Any non-zero value, however small, moves a call
			// to a later branch.
			if (distSpeed == 0 && angleSpeed == 0) {
				this._command [0] = 0x21; //!
				this._command [1] = 0x4D; //M
				this._command [2] = 0x41; //A
				this._command [3] = 0x2B; //+
				this._command [4] = 0x30; //0
				this._command [5] = 0x30; //0
				this._command [6] = 0x0D; //13 cr

        try {
          this._serialPort.ThreadedWrite (this._command, 0, 7);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 
				
			}
			
			else if (angleSpeed == 0) { //only updating the distSpeed == fwd/rev
			
				// For example, 0.57 gives 5 and sends "!MA+05". -1.5 gives -15, is clamped to -10
				// and sends "!MA-10". A value smaller than 0.1 in size truncates to 0 and sends
				// "!MA+00".
				speedSetByte = (int) (distSpeed * 10);
				
				speedSetByte = Math.Min (10, speedSetByte);
				speedSetByte = Math.Max (-10, speedSetByte);
				
				this._command [0] = 0x21; //!
				this._command [1] = 0x4D; //M
				this._command [2] = 0x41; //A
				
				if (System.Math.Sign(speedSetByte) == -1) {
					this._command [3] = 0x2D; //-
					speedSetByte *= -1; //only send positive values
				} else {
					this._command [3] = 0x2B; //+
				}
				
				// The tens digit is '1' only for 10, because clamping keeps the magnitude at 10 or
				// below.
				this._command [4] = (speedSetByte == 10 ? (byte)0x31 : (byte)0x30);
				this._command [5] = (byte)((speedSetByte % 10) + 0x30);
				this._command [6] = 0x0D; //13 cr

        try {
					this._serialPort.ThreadedWrite (this._command, 0, 7);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating");
				}
				
			}
			
			else if (distSpeed == 0) { //updating angleSpeed
			
				// Turning in place with 0.3 gives (int)5.1 = 5, so "!MP-05" goes to port and
				// "!MS+05" to starboard. A negative turn swaps the two signs.
				speedSetByte = (int) (17 * angleSpeed);
				
				speedSetByte = Math.Min (10, speedSetByte);
				speedSetByte = Math.Max (-10, speedSetByte);
				
				int left;
				int right;
				if (System.Math.Sign(speedSetByte) == -1) {
					left = 0x2B; //+
					right = 0x2D; //-
					speedSetByte *= -1;
				} else {
					left = 0x2D; //-
					right = 0x2B; //+
				}
				
				this._command [0] = 0x21; //!
				this._command [1] = 0x4D; //M
				this._command [2] = 0x50; //P
				this._command [3] = (byte)left;
				this._command [4] = (speedSetByte == 10 ? (byte)0x31 : (byte)0x30);
				this._command [5] = (byte)((speedSetByte % 10) + 0x30);
				this._command [6] = 0x0D; //13 cr
				
				try {
          this._serialPort.ThreadedWrite (this._command, 0, 7);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating" );
				} 

				
				this._command [0] = 0x21; //!
				this._command [1] = 0x4D; //M
				this._command [2] = 0x53; //S
				this._command [3] = (byte)right;
				this._command [4] = (speedSetByte == 10 ? (byte)0x31 : (byte)0x30);
				this._command [5] = (byte)((speedSetByte % 10) + 0x30);

        this._command [6] = 0x0D; //13 cr
        
        try {
					this._serialPort.ThreadedWrite (this._command, 0, 7);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating");
				}
				
			}
			
			else { //alter one or the other wheel speed to cause a non-zero turn radius
			    // Each track gets the straight-drive value (10 per m/s) minus (port) or plus
			    // (starboard) the turn-in-place value (17 per rad/s).
			    speedSetByte = (int) (distSpeed * 10);
				// For example, distSpeed 0.5 and angleSpeed 0.2 give 5 and 3, so port gets 2 and
				// starboard gets 8. setTrackSpeed clamps each sum separately.
				int turnSetByte = (int) (17 * angleSpeed);
				setTrackSpeed (0x50, speedSetByte - turnSetByte); //P
				setTrackSpeed (0x53, speedSetByte + turnSetByte); //S
			}
			
		}
		
		// "!M", P(ort) or S(tbd), sign and two digits, clamped to plus or minus 10.
		private void setTrackSpeed (byte track, int speedSetByte)
		{
				// Clamping happens before the sign is split off, so -14 becomes -10 and is sent as
				// "-10".
				speedSetByte = Math.Min (10, speedSetByte);
				speedSetByte = Math.Max (-10, speedSetByte);
				this._command [0] = 0x21; //!
				this._command [1] = 0x4D; //M
				this._command [2] = track;
				this._command [3] = (speedSetByte < 0 ? (byte)0x2D : (byte)0x2B); //- or +
				speedSetByte = Math.Abs (speedSetByte);
				this._command [4] = (speedSetByte == 10 ? (byte)0x31 : (byte)0x30);
				this._command [5] = (byte)((speedSetByte % 10) + 0x30);
				this._command [6] = 0x0D; //13 cr

				try {
					this._serialPort.ThreadedWrite (this._command, 0, 7);
				} catch {
					System.Console.WriteLine (" Serial Write error:: Serial Port not communicating");
				}
			
		}
	
		private void asyncSerial ()
		{

			// Reader state works as follows. A '!' or '?' sets inAPacket, the reply letter sets
			// one of the three flags, and dataCount indexes the chosen buffer. A CR or LF resets
			// all of them.
			bool isPower = false;
			bool isVersion = false;
			bool isIR = false;

			bool inAPacket = false;
			int dataCount = 0;
			byte[] _asyncData = new byte[1];
			long ret = 0;
			
			while (running) {
				
				try {
					// A read that throws counts as no byte, so the previous byte is not handled again.
					ret = this._serialPort.BlockingRead (_asyncData, 0, 1);
				} catch {
					ret = 0;
					System.Console.WriteLine ("Serial Blocking Read error:: Serial Port not communicating");
				} 
				
				// A count of zero, which comes from a failed read, skips handling, so the previous
				// byte is not handled twice.
				if (ret > 0) {
					if (inAPacket) {
						// A terminator ends the packet. The buffers are not cleared, so a shorter
						// reply leaves older bytes after its own.
						if ((_asyncData [0] == 0x0A) || (_asyncData [0] == 0x0D)) {
							inAPacket = false;
							isPower = false;
							isVersion = false;
							isIR = false;
							dataCount = 0;
						} else {
							if (isPower) {
								if (dataCount < _powerData.Length) {
									this._powerData [dataCount] = _asyncData [0];
									dataCount++;
								}
							}
							else if (isVersion) {
								if (dataCount < _versionData.Length) {
									this._versionData [dataCount] = _asyncData [0];
									dataCount++;
								}
							}
							else if (isIR) {
								if (dataCount < _IRData.Length) {
									this._IRData [dataCount] = _asyncData [0];
									dataCount++;
								}
							}
							else {
								// Until a 'V', 'P' or 'S' arrives, other bytes inside a packet are
								// skipped. "?S", then two bytes, then CR stores those bytes in
								// _IRData[0] and [1]. A packet that starts with '!' is handled the
								// same way, so "!SPR1" followed by CR stores 'P', 'R' and '1' in
								// _IRData.
								switch ( _asyncData [0] ) {
									case 0x56: { //V
									   isVersion = true;
									   break;
									}
									case 0x50: { //P
										isPower = true;
										break;
									}
									case 0x53: { //S
										isIR = true;
										break;
									}
									default: {
										//do nothing
										break;
									}
								}
							
							}
						}
					
					} else {
						// Outside a packet, '+' and ',' are consumed silently, '-' is printed as a
						// failed message, and only '!' or '?' start a packet.
						switch (_asyncData [0]) {
						case (0x2B): { //+
							break;
							}
						case (0x2C): { //,
							break;
							}
						case (0x2D): { //-
							System.Console.WriteLine (" NAK received :: Message to TrackBot failed " );
							break;
							}

						default: {

							switch ( _asyncData [0] ) {
								case 0x21: { //!
									inAPacket = true;
									break;
								}
								case 0x3F: { // ?
									inAPacket = true;
									break;
								}
								default: {
									break;
								}
							
							}
							break;
						    }
						}
					
				}
				
			}
		}
		}
		
		/// <summary>
		/// The class itself never locks on this object.
		/// </summary>
		public object  Lock {
			
			get { return this._thisLock;}
			set { this._thisLock = value;}
		}
		
		public bool DataInteg {
			
			get { return this._dataInteg;}
		}
			
		/// <summary>
		/// Returns the live arrays that parseIR and parsePower overwrite on each scan, not copies
		/// of them.
		/// </summary>
		public bool[] CliffSensors {
			get{ return this._cliffSensors;}
		}
		
		public bool[] IRSensors {
			get{ return this._irSensors;}
		}
		
		/// <summary>
		/// Four states in setLEDS order, sent on the next due scan.
		/// </summary>
		public int[] NavLED {
			get{ return this._ledControl;}
			set{ this._ledControl = value;}
		}
		
		/// <summary>
		/// Write-only. The beeper command follows this value on each due scan.
		/// </summary>
		public bool Beeper {
			set{ this._beeper = value;}
		}
			
		/// <summary>
		/// [0] is the straight speed and [1] the turn speed. Element writes and a whole new array
		/// both take effect at the next due scan.
		/// </summary>
		public double[] DriveSpeed {

			get{ return this._driveSpeed;}
			set{ this._driveSpeed = value;}
		}
		
		public double ScanRate {
			get { return this._scanRate; }
			set { this._scanRate = value; }
		}
		
	}
}
