/*
 * Builds one Roomba and the sensors, buttons, LEDs and subsystems attached to it, then releases
 * them all when the program runs. Init creates the Roomba, passes that same instance to the
 * constructor of every other device, configures each one and returns the Roomba to the caller. Run
 * does no work of its own beyond calling programShutdown, which calls cleanUp on every object Init
 * stored. Init must therefore run before Run, because programShutdown uses fields that only Init
 * assigns. Pause, Resume and Stop have empty bodies.
 */
using Selnovia;
using Selnovia.Devices;
using Selnovia.Devices.Robots;

namespace Selnovia
{
	/// <summary>
	/// Holds one field per device. Every device shares the single Roomba held in the public field,
	/// and Init fills all fields together.
	/// </summary>
	public class GeneratedRobot : IRobot
	{
		/** Public fields */
		public Roomba Roombab3302a2036874340bb41ad3fd5119c32;
		
		/** Private fields */
		RoombaRobotPosition2D RoombaRobotPosition2Da970ca6ac1474d6da3dbfc68f8ccc918;
		RoombaWallSensor RoombaWallSensor5dfa7e314b354c0b8ae6f1c9be061a6b;
		RoombaMotorOverCurrentSensor RoombaMotorOverCurrentSensora49a63e3244240e29d6ec226f87fba52;
		/// <summary>
		/// There are three wheel drop sensor fields of the same type. They differ only by the index
		/// Init passes to configure: 0, 1 and 2 in field order.
		/// </summary>
		RoombaWheelDropSensor RoombaWheelDropSensorf39a506812fe45038cc24b5c29068ca4;
		RoombaWheelDropSensor RoombaWheelDropSensor4b71f85053aa44c7b180a3512f07a210;
		RoombaWheelDropSensor RoombaWheelDropSensor0f96c200171d40e3b9d7808ba2675975;
		/// <summary>
		/// There are four cliff sensor fields. Init gives them the indices 0, 3, 1 and 2 in field
		/// order, so the second field is not index 1.
		/// </summary>
		RoombaCliffSensor RoombaCliffSensord8fbab4660264e659130fad07a91ed02;
		RoombaCliffSensor RoombaCliffSensor98bfb5ba3c0b4397ad479f820a7cf261;
		RoombaCliffSensor RoombaCliffSensore7c8ef8ea05a464d8d68d4b7ba9a63c8;
		RoombaCliffSensor RoombaCliffSensor4e44636e96264d0798cd312d5a82cae8;
		RoombaRemoteControlCommand RoombaRemoteControlCommanda9e1846880ab4fd0be298d685c1128b5;
		RoombaPowerSystem RoombaPowerSystem78df7ce1945e468baf05f2b1c77ebfb9;
		/// <summary>
		/// There are four button fields, configured with indices 0 to 3 in field order.
		/// </summary>
		RoombaButton RoombaButtone675416a862c42ae83450a4bbac6ab70;
		RoombaButton RoombaButton2d03bee681be4c3a93c03dc12ebc4a61;
		RoombaButton RoombaButton71ba8ead3a9046bc8f77d33860a1f6b3;
		RoombaButton RoombaButton72137d26af804433a5e9c5adf72c8778;
		/// <summary>
		/// There are two bumper sensor fields, configured with indices 0 and 1.
		/// </summary>
		RoombaBumperSensor RoombaBumperSensor632bb98f80f547aa977f406d87c978db;
		RoombaBumperSensor RoombaBumperSensorb925f7869ddd493d8c3a76179587c9de;
		RoombaCleanSystem RoombaCleanSystem1f0911a5da4a4c1883edc81fe1c55a38;
		RoombaMotionSystem2D RoombaMotionSystem2De848ef36f03c44c596a235eefd118c59;
		/// <summary>
		/// There are four LED fields, configured with indices 0 to 3 in field order.
		/// </summary>
		RoombaLED RoombaLED6edfd8ec682e4ec88c543014b215b797;
		RoombaLED RoombaLEDff1a510857d44b6995e89ab8963abe3b;
		RoombaLED RoombaLED0b66cb63ae754794925f116b2f1d8aeb;
		RoombaLED RoombaLEDa670beac4c244c5297b69ff0bbd41bbc;

		// Constructor
		public GeneratedRobot()
		{
		}
	
		// Perform a clean shutdown when the program exits.
		// Do whatever is needed for a clean shutdown here.
		private void programShutdown()
		{
			// The Roomba is cleaned up first, then each device in the order Init constructed them.
			// Every field is null until Init assigns it, so calling this before Init throws a
			// NullReferenceException on this first line, and none of the devices are cleaned up.
			Roombab3302a2036874340bb41ad3fd5119c32.cleanUp();
			RoombaRobotPosition2Da970ca6ac1474d6da3dbfc68f8ccc918.cleanUp();
			RoombaWallSensor5dfa7e314b354c0b8ae6f1c9be061a6b.cleanUp();
			RoombaMotorOverCurrentSensora49a63e3244240e29d6ec226f87fba52.cleanUp();
			RoombaWheelDropSensorf39a506812fe45038cc24b5c29068ca4.cleanUp();
			RoombaWheelDropSensor4b71f85053aa44c7b180a3512f07a210.cleanUp();
			RoombaWheelDropSensor0f96c200171d40e3b9d7808ba2675975.cleanUp();
			RoombaCliffSensord8fbab4660264e659130fad07a91ed02.cleanUp();
			RoombaCliffSensor98bfb5ba3c0b4397ad479f820a7cf261.cleanUp();
			RoombaCliffSensore7c8ef8ea05a464d8d68d4b7ba9a63c8.cleanUp();
			RoombaCliffSensor4e44636e96264d0798cd312d5a82cae8.cleanUp();
			RoombaRemoteControlCommanda9e1846880ab4fd0be298d685c1128b5.cleanUp();
			RoombaPowerSystem78df7ce1945e468baf05f2b1c77ebfb9.cleanUp();
			RoombaButtone675416a862c42ae83450a4bbac6ab70.cleanUp();
			RoombaButton2d03bee681be4c3a93c03dc12ebc4a61.cleanUp();
			RoombaButton71ba8ead3a9046bc8f77d33860a1f6b3.cleanUp();
			RoombaButton72137d26af804433a5e9c5adf72c8778.cleanUp();
			RoombaBumperSensor632bb98f80f547aa977f406d87c978db.cleanUp();
			RoombaBumperSensorb925f7869ddd493d8c3a76179587c9de.cleanUp();
			RoombaCleanSystem1f0911a5da4a4c1883edc81fe1c55a38.cleanUp();
			RoombaMotionSystem2De848ef36f03c44c596a235eefd118c59.cleanUp();
			RoombaLED6edfd8ec682e4ec88c543014b215b797.cleanUp();
			RoombaLEDff1a510857d44b6995e89ab8963abe3b.cleanUp();
			RoombaLED0b66cb63ae754794925f116b2f1d8aeb.cleanUp();
			RoombaLEDa670beac4c244c5297b69ff0bbd41bbc.cleanUp();
		}

		/// <summary>
		/// Constructs every device, then configures every device, in two separate passes. It
		/// returns the shared Roomba as the Robot, so the caller receives the same object that all
		/// the devices were built around. Calling it again replaces every field with new instances.
		/// It does not call cleanUp on the objects from the earlier call.
		/// </summary>
		public Robot Init()
		{
			// The Roomba has to exist before anything else, because every following constructor
			// takes it as its only argument. If a device were constructed earlier, it would
			// receive a null field instead.
			Roombab3302a2036874340bb41ad3fd5119c32 = new Selnovia.Devices.Robots.Roomba();
			RoombaRobotPosition2Da970ca6ac1474d6da3dbfc68f8ccc918 = new Selnovia.Devices.Robots.RoombaRobotPosition2D(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaWallSensor5dfa7e314b354c0b8ae6f1c9be061a6b = new Selnovia.Devices.Robots.RoombaWallSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaMotorOverCurrentSensora49a63e3244240e29d6ec226f87fba52 = new Selnovia.Devices.Robots.RoombaMotorOverCurrentSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaWheelDropSensorf39a506812fe45038cc24b5c29068ca4 = new Selnovia.Devices.Robots.RoombaWheelDropSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaWheelDropSensor4b71f85053aa44c7b180a3512f07a210 = new Selnovia.Devices.Robots.RoombaWheelDropSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaWheelDropSensor0f96c200171d40e3b9d7808ba2675975 = new Selnovia.Devices.Robots.RoombaWheelDropSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaCliffSensord8fbab4660264e659130fad07a91ed02 = new Selnovia.Devices.Robots.RoombaCliffSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaCliffSensor98bfb5ba3c0b4397ad479f820a7cf261 = new Selnovia.Devices.Robots.RoombaCliffSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaCliffSensore7c8ef8ea05a464d8d68d4b7ba9a63c8 = new Selnovia.Devices.Robots.RoombaCliffSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaCliffSensor4e44636e96264d0798cd312d5a82cae8 = new Selnovia.Devices.Robots.RoombaCliffSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaRemoteControlCommanda9e1846880ab4fd0be298d685c1128b5 = new Selnovia.Devices.Robots.RoombaRemoteControlCommand(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaPowerSystem78df7ce1945e468baf05f2b1c77ebfb9 = new Selnovia.Devices.Robots.RoombaPowerSystem(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaButtone675416a862c42ae83450a4bbac6ab70 = new Selnovia.Devices.Robots.RoombaButton(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaButton2d03bee681be4c3a93c03dc12ebc4a61 = new Selnovia.Devices.Robots.RoombaButton(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaButton71ba8ead3a9046bc8f77d33860a1f6b3 = new Selnovia.Devices.Robots.RoombaButton(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaButton72137d26af804433a5e9c5adf72c8778 = new Selnovia.Devices.Robots.RoombaButton(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaBumperSensor632bb98f80f547aa977f406d87c978db = new Selnovia.Devices.Robots.RoombaBumperSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaBumperSensorb925f7869ddd493d8c3a76179587c9de = new Selnovia.Devices.Robots.RoombaBumperSensor(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaCleanSystem1f0911a5da4a4c1883edc81fe1c55a38 = new Selnovia.Devices.Robots.RoombaCleanSystem(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaMotionSystem2De848ef36f03c44c596a235eefd118c59 = new Selnovia.Devices.Robots.RoombaMotionSystem2D(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaLED6edfd8ec682e4ec88c543014b215b797 = new Selnovia.Devices.Robots.RoombaLED(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaLEDff1a510857d44b6995e89ab8963abe3b = new Selnovia.Devices.Robots.RoombaLED(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaLED0b66cb63ae754794925f116b2f1d8aeb = new Selnovia.Devices.Robots.RoombaLED(Roombab3302a2036874340bb41ad3fd5119c32);
			RoombaLEDa670beac4c244c5297b69ff0bbd41bbc = new Selnovia.Devices.Robots.RoombaLED(Roombab3302a2036874340bb41ad3fd5119c32);
			// Configuring begins only after all devices exist. The Roomba itself gets a serial
			// device path, a number and 0.05. The 0.05 is the same value that every device below
			// receives as its first argument.
			Roombab3302a2036874340bb41ad3fd5119c32.configure("/dev/ttyUSB0", 57600, 0.05);
			// Every device configure call has the form (0.05, index, -2). The middle value tells
			// apart devices of the same type. A type with only one device, like this position
			// device, gets index 0. The -2 is identical in every call.
			RoombaRobotPosition2Da970ca6ac1474d6da3dbfc68f8ccc918.configure(0.05, 0, -2);
			RoombaWallSensor5dfa7e314b354c0b8ae6f1c9be061a6b.configure(0.05, 0, -2);
			RoombaMotorOverCurrentSensora49a63e3244240e29d6ec226f87fba52.configure(0.05, 0, -2);
			RoombaWheelDropSensorf39a506812fe45038cc24b5c29068ca4.configure(0.05, 0, -2);
			RoombaWheelDropSensor4b71f85053aa44c7b180a3512f07a210.configure(0.05, 1, -2);
			RoombaWheelDropSensor0f96c200171d40e3b9d7808ba2675975.configure(0.05, 2, -2);
			RoombaCliffSensord8fbab4660264e659130fad07a91ed02.configure(0.05, 0, -2);
			// This second cliff sensor field is given index 3, and the next two fields get 1 and
			// 2. Reordering these lines changes which field is bound to which index, because the
			// index goes with the call and not with the field's position.
			RoombaCliffSensor98bfb5ba3c0b4397ad479f820a7cf261.configure(0.05, 3, -2);
			RoombaCliffSensore7c8ef8ea05a464d8d68d4b7ba9a63c8.configure(0.05, 1, -2);
			RoombaCliffSensor4e44636e96264d0798cd312d5a82cae8.configure(0.05, 2, -2);
			RoombaRemoteControlCommanda9e1846880ab4fd0be298d685c1128b5.configure(0.05, 0, -2);
			RoombaPowerSystem78df7ce1945e468baf05f2b1c77ebfb9.configure(0.05, 0, -2);
			RoombaButtone675416a862c42ae83450a4bbac6ab70.configure(0.05, 0, -2);
			RoombaButton2d03bee681be4c3a93c03dc12ebc4a61.configure(0.05, 1, -2);
			RoombaButton71ba8ead3a9046bc8f77d33860a1f6b3.configure(0.05, 2, -2);
			RoombaButton72137d26af804433a5e9c5adf72c8778.configure(0.05, 3, -2);
			RoombaBumperSensor632bb98f80f547aa977f406d87c978db.configure(0.05, 0, -2);
			RoombaBumperSensorb925f7869ddd493d8c3a76179587c9de.configure(0.05, 1, -2);
			RoombaCleanSystem1f0911a5da4a4c1883edc81fe1c55a38.configure(0.05, 0, -2);
			RoombaMotionSystem2De848ef36f03c44c596a235eefd118c59.configure(0.05, 0, -2);
			RoombaLED6edfd8ec682e4ec88c543014b215b797.configure(0.05, 0, -2);
			RoombaLEDff1a510857d44b6995e89ab8963abe3b.configure(0.05, 1, -2);
			RoombaLED0b66cb63ae754794925f116b2f1d8aeb.configure(0.05, 2, -2);
			RoombaLEDa670beac4c244c5297b69ff0bbd41bbc.configure(0.05, 3, -2);
			
			// The returned object is the one stored in the public field. Code that holds the
			// result and code that reads the field both see the same Roomba.
			return Roombab3302a2036874340bb41ad3fd5119c32;

		}

		// Stub function that gets called when the program is run
		public void Run()
		{
			// Cleanup when we exit
			programShutdown();
		}

		// Stub function that gets called when the program is paused
		public void Pause()
		{
		}

		// Sub function that gets called when the program is resumed after being paused
		public void Resume()
		{
		}

		// Stub function that gets called when the program exits
		public void Stop()
		{
		}
		
	}
	
}
