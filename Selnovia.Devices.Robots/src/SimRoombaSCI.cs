/*
 * Emulates a robot's serial command interface on top of a Sim model. Each activate call reads one
 * five-byte command from a SimSocketSerial UDP link and applies it to the Sim lists that the
 * constructor populates. A START opcode enables processing; until then, and after POWERDOWN, every
 * other opcode is ignored. SENSORS requests build a 26-byte snapshot from the Sim state and send
 * one of four slices of it back over the same link. configure opens the port, and until it has run
 * every read in activate fails, so no command is handled.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO.Ports;

namespace Selnovia.Devices.Robots
{
	public class SimRoombaSCI : SlotModule
	{
		private double _previousScanTime = DateTime.Now.Ticks * 1E-7;

		private double _scanRate = 0.0001;
		/// <summary>
		/// _command holds the last received command: the opcode in byte 0 and its arguments in
		/// bytes 1 to 4.
		/// </summary>
		private byte[] _command = new byte[5];
		/// <summary>
		/// The 26 snapshot bytes fall into three slices: 0 to 9, 10 to 15 and 16 to 25. Groups 1, 2
		/// and 3 each send one slice, and group 0 sends all of them.
		/// </summary>
		private byte[] _sensorData = new byte[26];

		private SimSocketSerial _serialPort;
		private Sim _simRobot;
		/// <summary>
		/// Set by START and cleared only by powerDown; every opcode other than START is acted on
		/// only while it is true.
		/// </summary>
		private bool _SCIRun;

		/// <summary>
		/// Appends entries to the Sim lists in fixed counts: two bumpers, three wheel drops, four
		/// cliff sensors, one wall sensor, four buttons, one remote, four LEDs and one clean-system
		/// flag. send, powerDown and leds read these lists from index 0 upward, matching these
		/// counts.
		/// </summary>
		public SimRoombaSCI(Sim robot)
		{
			_type = "RoombaSCI";
			_simRobot = robot;
			_serialPort = new SimSocketSerial();

			_simRobot.RobotPosition2D.Add(new SixDOF());

			// bumpers
			_simRobot.Bumper.Add(new CBool(false));
			_simRobot.Bumper.Add(new CBool(false));
			// wheel drops
			_simRobot.WheelDrops.Add(new CBool(false));
			_simRobot.WheelDrops.Add(new CBool(false));
			_simRobot.WheelDrops.Add(new CBool(false));
			// cliff sensors
			_simRobot.CliffSensors.Add(new CBool(false));
			_simRobot.CliffSensors.Add(new CBool(false));
			_simRobot.CliffSensors.Add(new CBool(false));
			_simRobot.CliffSensors.Add(new CBool(false));
			// wall sensors
			_simRobot.WallDI.Add(new CBool(false));
			// buttons
			_simRobot.Buttons.Add(new CBool(false));
			_simRobot.Buttons.Add(new CBool(false));
			_simRobot.Buttons.Add(new CBool(false));
			_simRobot.Buttons.Add(new CBool(false));
			// remote command
			_simRobot.Remote.Add(new CBool(false));

			_simRobot.MotionSystem2D.Add(new SixDOF());

			// LEDs
			_simRobot.LED.Add(new CBool(false));
			_simRobot.LED.Add(new CBool(false));
			_simRobot.LED.Add(new CBool(false));
			_simRobot.LED.Add(new CBool(false));
			// clean system
			_simRobot.CleanSystem.Add(new CBool(false));
		}		
		
		/// <summary>
		/// process the received serial command  
		/// </summary>
		public override void activate ()
		{
			// check for received commands
			try
			{
				// A failed or timed-out read ends this scan, so no command is dispatched again.
				_serialPort.Read(_command, 0, 5);
			}
			catch
			{
				return;
			}  	
			// Opcodes are compared one after another. An unrecognised opcode, or any opcode other
			// than START while _SCIRun is false, leaves all state unchanged.
			if (_command[0] == (byte)Roomba.Opcodes.START) 
			{
				_SCIRun = true;
			}
			else if (_command[0] == (byte)Roomba.Opcodes.POWERDOWN && _SCIRun)
			{
				powerDown();
			}
			else if (_command[0] == (byte)Roomba.Opcodes.DRIVE  && _SCIRun)
			{
				drive();
			}
			else if (_command[0] == (byte)Roomba.Opcodes.MOTORS  && _SCIRun)
			{
				motors();
			}
			else if (_command[0] == (byte)Roomba.Opcodes.LEDS  && _SCIRun)
			{
				leds();
			}
			else if (_command[0] == (byte)Roomba.Opcodes.SENSORS  && _SCIRun)
			{
				// Only packet groups 0 to 3 get a reply; any other group byte sends nothing.
				if (_command[1] == 0) 
				{
					send(0);
				}
				if (_command[1] == 1) 
				{
					send(1);
				}
				if (_command[1] == 2) 
				{
					send(2);
				}
				if (_command[1] == 3) 
				{
					send(3);
				}
			}			
		}

		/// <summary>
		/// clean up devices, called when the clock terminates 
		/// </summary>
		public override void cleanUp()
		{
			_serialPort.Close();
		}
		
		/// <summary>
		/// configure and open the simulated serial connection  
		/// </summary>
		/// <param name="scanRate">
		/// A <see cref="System.Double"/>
		/// </param>
		/// <param name="address">
		/// A <see cref="System.String"/>
		/// </param>
		/// <param name="port">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="sensorNumber">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="ID">
		/// A <see cref="System.Int32"/>
		/// </param>
		public void configure(double scanRate, string address, int port, int sensorNumber, int ID)
		{
			// The scan rate is replaced only by a value at least as large as the current one, so
			// from its 0.0001 start it can rise but never fall.
			if (scanRate >= _scanRate)
			{
				_scanRate = scanRate;
			}
			_ID = ID;

			// SimSocketSerial.Open splits this name at ':' into host and port, so address
			// "localhost" and port 23456 give "localhost:23456". It then binds a UDP socket on
			// that port.
			_serialPort.PortName = address + ":" + port;

			_serialPort.Open();
		}

		/// <summary>
		/// shuts down the device and sets all actuators to zero  
		/// </summary>
		void powerDown()
		{
			// With _SCIRun cleared, a new START must arrive before drive, motor, LED or sensor
			// commands take effect again.
			_SCIRun = false;
			_simRobot.MotionSystem2D[0].X = 0.0;
			_simRobot.MotionSystem2D[0].Y = 0.0;
			_simRobot.MotionSystem2D[0].Yaw = 0.0;

			_simRobot.LED[0].Data = false;
			_simRobot.LED[1].Data = false;
			_simRobot.LED[2].Data = false;
			_simRobot.LED[3].Data = false;

			_simRobot.CleanSystem[0].Data = false;
		}
		
		/// <summary>
		/// drive the actuators based on the serial comand  
		/// </summary>
		void drive()
		{
			double _velocity = 0;
			double _curvature = 0;
			double _yaw = 0;
			int _tmp = 0;
			
			// Bytes 1 and 2 form a big-endian signed 16-bit value, and the sbyte cast sign-extends
			// the high byte. For example, 0xFF,0x38 gives -256 + 56 = -200, which becomes -0.2
			// after the division and passes the ±0.5 clamp.
			_tmp = (sbyte)_command[1];
			_tmp <<= 8;
			_tmp += _command[2];
			
			_velocity = _tmp/1000.0;
			_velocity = Math.Min(0.5,_velocity);
			_velocity = Math.Max(-0.5,_velocity);
			
			// Bytes 3 and 4 are decoded the same way into a signed radius value.
			_tmp = (sbyte)_command[3];
			_tmp <<= 8;
			_tmp += _command[4];
			
			// The values 1 and -1 turn the robot in place: the velocity is converted into a yaw
			// and the linear velocity is zeroed. For example, velocity 0.2 with 1 gives yaw
			// 1000*0.2/258*2 ≈ 1.55, and X = Y = 0.
			if (_tmp == 1)
			{
				_yaw = (1000.0 * _velocity / 258) * 2;				
				_velocity = 0;
			}
			else if (_tmp == -1)
			{
				_yaw = (-1000.0 * _velocity / 258) * 2;				
				_velocity = 0;
			}
			else
			{				
				// -32768 (bytes 0x80,0x00) is handled like 0: curvature 0 keeps yaw at 0, so the
				// motion is straight ahead.
				if(_tmp == -32768)
				{
					_curvature = 0;
				}
				else
				{
					_curvature = _tmp/1000.0;
				}
				// The clamp limits only magnitudes above 2 and lets small values through. A radius
				// of 5 gives 0.005, so at velocity 0.2 the yaw becomes 40.
				_curvature = Math.Min(2.0, _curvature);
				_curvature = Math.Max(-2.0, _curvature);
					
				if (_curvature != 0)
				{
					_yaw = _velocity / _curvature;
				}
				else
				{
					_yaw = 0;
				}
			}
			
			// Velocity 0.2 with radius 500 gives curvature 0.5 and yaw 0.4, so X = 0.2·cos 0.4 ≈
			// 0.184 and Y ≈ 0.078.
			_simRobot.MotionSystem2D[0].X = _velocity * Math.Cos(_yaw);
			_simRobot.MotionSystem2D[0].Y = _velocity * Math.Sin(_yaw);
			_simRobot.MotionSystem2D[0].Yaw = _yaw;
		}
		
		/// <summary>
		/// dtrigger the cleaning motors based on the serial comand  
		/// </summary>
		void motors()
		{
			// Any nonzero argument byte switches the clean system on; only 0 switches it off.
			if (_command[1] > 0)
			{
				_simRobot.CleanSystem[0].Data = true;
			}
			else
			{
				_simRobot.CleanSystem[0].Data = false;
			}			
		}
		
		/// <summary>
		/// set the LEDs based on the serial comand  
		/// </summary>
		void leds()
		{
			// Bits 8, 4, 2 and 1 of the argument map to LED[0] to LED[3]. For example, 0x0A turns
			// on LED[0] and LED[2] and turns the other two off.
			_simRobot.LED[0].Data = (8 & _command[1]) == 0 ? false : true;
			_simRobot.LED[1].Data = (4 & _command[1]) == 0 ? false : true; 
			_simRobot.LED[2].Data = (2 & _command[1]) == 0 ? false : true; 
			_simRobot.LED[3].Data = (1 & _command[1]) == 0 ? false : true;      
		}

		/// <summary>
		/// assemble the sensor data and send the requested packet group  
		/// </summary>
		/// <param name="packetGroup">
		/// A <see cref="System.Int32"/>
		/// </param>
		void send(int packetGroup)
		{
			int _tmp;		
			_tmp = 0; 
			// Byte 0 packs the wheel drops into bits 16, 8 and 4 and the bumpers into bits 2 and
			// 1. For example, WheelDrops[0] and Bumper[1] set give 17.
			_tmp = !(bool)_simRobot.WheelDrops[0] ? 0 : 16; 
			_tmp += !(bool)_simRobot.WheelDrops[1] ? 0 : 8; 
			_tmp += !(bool)_simRobot.WheelDrops[2] ? 0 : 4; 
			_tmp += !(bool)_simRobot.Bumper[0] ? 0 : 2; 
			_tmp += !(bool)_simRobot.Bumper[1] ? 0 : 1; 
			_sensorData[0] = (byte)_tmp;
			_sensorData[1] = (byte)(!(bool)_simRobot.WallDI[0] ? 0 : 1);
			_sensorData[2] = (byte)(!(bool)_simRobot.CliffSensors[0] ? 0 : 1);
			_sensorData[3] = (byte)(!(bool)_simRobot.CliffSensors[1] ? 0 : 1);
			_sensorData[4] = (byte)(!(bool)_simRobot.CliffSensors[2] ? 0 : 1);
			_sensorData[5] = (byte)(!(bool)_simRobot.CliffSensors[3] ? 0 : 1);
			// Bytes 6 to 10 are fixed values that no Sim state feeds.
			_sensorData[6] = 0;
			_sensorData[7] = 0;
			_sensorData[8] = 200;
			_sensorData[9] = 200;
			_sensorData[10] = 255;

			_tmp = 0; 
			// Byte 11 packs Buttons[0] to Buttons[3] into bits 8, 4, 2 and 1.
			_tmp += !(bool)_simRobot.Buttons[0] ? 0 : 8; 
			_tmp += !(bool)_simRobot.Buttons[1] ? 0 : 4; 
			_tmp += !(bool)_simRobot.Buttons[2] ? 0 : 2; 
			_tmp += !(bool)_simRobot.Buttons[3] ? 0 : 1;  
			_sensorData[11] = (byte)_tmp;
			
			if (packetGroup == 0 || packetGroup == 2)
			{			
				double _heading = 0;
				double _x = 0;
				double _y = 0;
				int _distance = 0;
				// The pose is read and cleared under one hold of _simRobot.Lock, so no other
				// holder of that lock can change it between the read and the clear.
				lock (_simRobot.Lock)
				{
					_heading = _simRobot.RobotPosition2D[0].Yaw;
					_x = _simRobot.RobotPosition2D[0].X;
					_y = _simRobot.RobotPosition2D[0].Y;
					_simRobot.RobotPosition2D[0].clear();
				}
				// Distance is the planar length in thousandths, carrying the sign of X. X = -0.03,
				// Y = 0.04 gives -50, sent as 0xFF,0xCE; X = 0 gives 0 whatever Y is.
				_distance = (int)(Math.Sign(_x) * Math.Sqrt(_x * _x + _y * _y) * 1000 );
				
				_sensorData[12] = (byte)(_distance >> 8);
				_sensorData[13] = (byte)(_distance);
				
				// Heading is scaled by 129 and truncated toward zero, so 0.5 gives 64, sent as
				// 0x00,0x40.
				_tmp = (int)(129 * _heading);
				_sensorData[14] = (byte)(_tmp >> 8);
				_sensorData[15] = (byte)(_tmp);
			}
			
			// Bytes 16 to 25 are fixed constants, written big-endian where they span two bytes,
			// and do not depend on the Sim state.
			_sensorData[16] = 0;
			_tmp = 14000;
			_sensorData[17] = (byte)(_tmp >> 8);
			_sensorData[18] = (byte)(_tmp);
			_tmp = 900;
			_sensorData[19] = (byte)(_tmp >> 8);
			_sensorData[20] = (byte)(_tmp);
			_sensorData[21] = 19;
			_tmp = 4000;
			_sensorData[22] = (byte)(_tmp >> 8);
			_sensorData[23] = (byte)(_tmp);
			_tmp = 4000;
			_sensorData[24] = (byte)(_tmp >> 8);
			_sensorData[25] = (byte)(_tmp);
           
			// A write failure is printed to the console and not rethrown, so activate carries on
			// normally.
			if(packetGroup == 0)
			{
				try
				{
					_serialPort.Write(_sensorData, 0, 26);
				}
				catch
				{
					Console.WriteLine(" Serial Write error:: Serial Port not communicating");
				}
			}
			else if(packetGroup == 1)
			{
				try
				{
					_serialPort.Write(_sensorData, 0 , 10);
				}
				catch
				{
					Console.WriteLine(" Serial Write error:: Serial Port not communicating");
				}     	
			}	
			else if(packetGroup == 2)
			{
				try
				{
					_serialPort.Write(_sensorData, 10, 6);
				}
				catch 				
				{
					Console.WriteLine(" Serial Write error:: Serial Port not communicating");
				}
			}	
			else if(packetGroup == 3)
			{
				try
				{
					_serialPort.Write(_sensorData, 16, 10);
				}
				catch 				
				{
					Console.WriteLine(" Serial Write error:: Serial Port not communicating");
				}
			}               	
		}
	}
}
