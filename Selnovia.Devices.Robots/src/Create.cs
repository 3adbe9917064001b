/*
 * Drives a robot base over a serial link and holds its latest sensor and actuator state. configure
 * opens the port, waits 500 ms and sends three single-byte commands 30 ms apart. After that,
 * activate is polled, and once scanRate seconds have passed it runs updateIO. updateIO requests a
 * 52-byte sensor packet, decodes it into the sensor fields, then resends drive speed, digital
 * outputs and LEDs from the actuator fields. Slot modules in this namespace read the sensor fields
 * through the properties while holding Lock, the same object updateIO takes when it sets
 * _dataInteg and decodes. One _command buffer is refilled from index 0 by every send. cleanUp
 * zeroes the actuators, sends byte 128 and closes the port.
 */
using System;
using Selnovia;
using Selnovia.IO;
using Selnovia.IO.Ports;
using System.Threading;

namespace Selnovia.Devices.Robots

{


    /// <summary>
    /// Holds two kinds of state: sensor fields that only updateIO writes, and actuator fields that
    /// callers write through properties. The actuator fields reach the hardware only when updateIO
    /// resends them.
    /// </summary>
    public class Create : Robot
    {
        /// <summary>
        /// Time is kept in seconds as DateTime ticks times 1e-7, since one tick is 100 ns. Seeding
        /// _previousScanTime here means the first activate call fires only after one full scanRate,
        /// which is 0.1 s by default.
        /// </summary>
        public Create()
        {
            // The lock object is shared with slot modules through the Lock property, and any
            // caller can replace it with the property's setter.
            this._thisLock = new Object();
            this._scanRate = 0.1;

            this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
        }

        // method to be called by Robot class... 
        public void activate()
        {
            // Updates the SerialPort outputs every scanRate:
            if (Math.Abs(this._previousScanTime - System.DateTime.Now.Ticks * .0000001) >= this._scanRate)
            {
                // Because Math.Abs is applied to the difference, a clock that steps backwards also
                // counts as elapsed time, so an update still runs instead of waiting for the clock
                // to catch up.
                this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
                // updateIO runs on the thread that called activate, so that thread waits for all
                // of its serial writes and reads.
                this.updateIO();
            }
        }

        /// <summary>
        /// The actuators are zeroed while the port is still open, so drive, outputs and LEDs are
        /// stopped before byte 128 is sent and the port closed. A failed write is only logged, and
        /// Close still runs afterwards.
        /// </summary>
        public override void cleanUp()
        {
            // write to safe mode and close the port
            this.stopActuators();
            this._command[0] = 128;
            // This leaves a 30 ms gap between the stop commands and the final byte, the same gap
            // configure leaves between its start-up bytes.
            System.Threading.Thread.Sleep(30);

            try
            {
                this._serialPort.Write(this._command, 0, 1);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }
            this._serialPort.Close();
        }

        // Updates SerialPort Outputs and Inputs:
        private void updateIO()
        {
            // The two-byte request 142, 6 is sent just before the read of the 52-byte reply into
            // _sensorData. The decode below indexes that buffer up to byte 51.
            this._command[0] = 142;
            this._command[1] = 6;
            try
            {
                this._serialPort.Write(this._command, 0, 2);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }
            // bytes holds the count from the latest Read and sum the total so far. The catch block
            // uses sum to decide whether a partial packet must be drained.
            long bytes = 0;
            long sum = 0;

            try
            {
                // Gets new sensor packet:
                if ((bytes = this._serialPort.Read(this._sensorData, 0, 52)) == 52)
                {
                    // A full packet from a single read sets the flag under the same lock that
                    // readers take.
                    lock (_thisLock)
                    {
                        this._dataInteg = true;
                    }
                }
                else
                {
                    // A short first read is completed in pieces. _dataInteg ends true only if the
                    // last piece filled the buffer exactly. Each read adds to sum, so the next one
                    // asks for the rest at the right offset until the packet is whole or times out.
                    sum = bytes;
                    // Example: a first read of 20 bytes makes sum 20, so the loop asks for 32
                    // bytes at offset 20. If 32 arrive, sum becomes 52 and the flag is true. If
                    // only 10 arrive, sum becomes 30, the flag is false, and the next request is
                    // for 22 bytes.
                    while (sum < 52)
                        if ((bytes = this._serialPort.Read(this._sensorData, (int)sum, (int)(52 - sum))) ==
                            (52 - sum))
                        {
                            sum = sum + bytes;
                            lock (_thisLock)
                            {
                                this._dataInteg = true;
                            }
                        }
                        else
                        {
                            sum = sum + bytes;
                            lock (_thisLock)
                            {
                                this._dataInteg = false;
                            }
                        }

                }
            }//end try
            //set data integrity to false to alert client if an exception is encountered... 
            catch
            {
                // On an exception, every piece read so far is already counted in sum.
                if ((sum < 52) && (sum > 0))
                    System.Console.WriteLine(" Serial Read error:: Serial Port not communicating, flushing partial messages ");
                else
                    System.Console.WriteLine(" Serial Read error:: Serial Port not communicating ");
                // The flag is cleared on any exception, so the decode below is skipped and every
                // slot module reading this robot outputs its zero probability.
                lock (_thisLock)
                {
                    this._dataInteg = false;
                }
                try
                {
                    // The remaining bytes of a partial packet are drained, each piece counted, so that
                    // the next request starts on a packet boundary. When sum is 0 nothing is drained.
                    while ((sum > 0) && (sum < 52))
                        if ((bytes = this._serialPort.Read(this._sensorData, (int)sum, (int)(52 - sum))) > 0)
                        {
                            sum = sum + bytes;
                        }
                    // Reaching 52 means the stream is back on a packet boundary. The drained bytes
                    // are not decoded, because _dataInteg stays false for this scan.
                    if (sum >= 52)
                        System.Console.WriteLine(" Serial Read error:: Sucsessful message flush");
                }
                catch
                {
                    // If the first drain throws, it is tried once more. sum still holds what was
                    // counted, so reading resumes at the same offset.
                    try
                    {
                        while ((sum > 0) && (sum < 52))
                            if ((bytes = this._serialPort.Read(this._sensorData, (int)sum, (int)(52 - sum))) > 0)
                            {
                                sum = sum + bytes;
                            }

                        if (sum >= 52)
                            System.Console.WriteLine(" Serial Read error:: Sucsessful message flush");
                    }
                    catch
                    {
                        System.Console.WriteLine(" Serial Read error:: Serial Port not communicating, failed message reconstuction clear, future data might be corrupted");
                    }
                }
            }//end Catch

            // Parses sensor data:
            if (this._dataInteg == true)
            {
                // Decoding runs under the lock, so a slot module holding Lock never sees some
                // fields from this packet and others from the previous one.
                lock (_thisLock)
                {
                    // Byte 0 is a bit field: bits 0x10, 0x08 and 0x04 give the three wheel drops,
                    // and bits 0x02 and 0x01 the two bumpers, in the index order given by the
                    // field comments.
                    this._wheelDrops[0] = ((0x10 & this._sensorData[0]) != 0);
                    this._wheelDrops[1] = ((0x08 & this._sensorData[0]) != 0);
                    this._wheelDrops[2] = ((0x04 & this._sensorData[0]) != 0);
                    this._bumpSensors[0] = ((0x02 & this._sensorData[0]) != 0);
                    this._bumpSensors[1] = ((0x01 & this._sensorData[0]) != 0);
                    // Bytes 1 to 6 are whole-byte flags, so any nonzero value reads as true.
                    this._wallData = (this._sensorData[1] != 0);
                    this._cliffSensors[0] = (this._sensorData[2] != 0);
                    this._cliffSensors[1] = (this._sensorData[3] != 0);
                    this._cliffSensors[2] = (this._sensorData[4] != 0);
                    this._cliffSensors[3] = (this._sensorData[5] != 0);
                    this._virtualWall = (this._sensorData[6] != 0);
                    // Byte 7 uses the same five-bit layout as byte 0, here for the five
                    // overcurrent flags. Bytes 8 and 9 are not decoded.
                    this._motorOverCurrents[0] = ((0x10 & this._sensorData[7]) != 0); ;
                    this._motorOverCurrents[1] = ((0x08 & this._sensorData[7]) != 0); ;
                    this._motorOverCurrents[2] = ((0x04 & this._sensorData[7]) != 0); ;
                    this._motorOverCurrents[3] = ((0x02 & this._sensorData[7]) != 0); ;
                    this._motorOverCurrents[4] = ((0x01 & this._sensorData[7]) != 0); ;
                    // Byte 10 is kept as its raw value, 0 to 255.
                    this._infraredCommand = this._sensorData[10];
                    // Only bit 0x01 and bit 0x04 of byte 11 are read; bit 0x02 is not.
                    this._buttons[0] = ((0x01 & this._sensorData[11]) != 0); ;
                    this._buttons[1] = ((0x04 & this._sensorData[11]) != 0); ;
                    // This is a signed 16-bit big-endian decode: casting the high byte to sbyte
                    // sign-extends it, the shift moves it up, and the low byte is added unsigned.
                    // Example: 0xFF, 0x38 gives -256 + 56 = -200, which is added to _dPos[0] as
                    // -0.2.
                    this.temp = (sbyte)this._sensorData[12];
                    this.temp <<= 8;
                    this.temp += this._sensorData[13];
                    // The value is added to _dPos rather than replacing it, so motion sums across
                    // scans until a reader such as CreateRobotPosition2D sets the elements back to
                    // zero.
                    this._dPos[0] = this._dPos[0] + this.temp / 1000.0;
                    this.temp = (sbyte)this._sensorData[14];
                    this.temp <<= 8;
                    this.temp += this._sensorData[15];
                    // Bytes 14 and 15 use the same signed decode. The result is divided by 180 and
                    // multiplied by π, so a count of 90 adds π/2.
                    this._dPos[1] = this._dPos[1] + this.temp / 180.0 * Math.PI;
                    // Byte 16 is stored as its raw unsigned value.
                    this._powerSystem[0] = this._sensorData[16];
                    // Unsigned 16-bit. Without an sbyte cast the high byte is not sign-extended.
                    // Example: 0x3A,0x98 gives 15000, stored as 15.0.
                    this.temp = this._sensorData[17];
                    this.temp <<= 8;
                    this.temp += this._sensorData[18];
                    this._powerSystem[1] = this.temp / 1000.0;
                    // Bytes 19 and 20 are signed, so they keep their sign after the division by
                    // 1000.
                    this.temp = (sbyte)this._sensorData[19];
                    this.temp <<= 8;
                    this.temp += this._sensorData[20];
                    this._powerSystem[2] = this.temp / 1000.0;
                    // Byte 21 is a single signed byte, so 0xFF is stored as -1.
                    this._powerSystem[3] = (sbyte)this._sensorData[21];
                    // Bytes 22 to 23 and 24 to 25 use the unsigned decode, each divided by 1000.
                    this.temp = this._sensorData[22];
                    this.temp <<= 8;
                    this.temp += this._sensorData[23];
                    this._powerSystem[4] = this.temp / 1000.0;
                    this.temp = this._sensorData[24];
                    this.temp <<= 8;
                    this.temp += this._sensorData[25];
                    this._powerSystem[5] = this.temp / 1000.0;
                    // Only the low four bits of byte 36 are read. Bytes 26 to 35 are not decoded.
                    this._cargoBayDigital[0] = ((0x01 & this._sensorData[36]) != 0);
                    this._cargoBayDigital[1] = ((0x02 & this._sensorData[36]) != 0);
                    this._cargoBayDigital[2] = ((0x04 & this._sensorData[36]) != 0);
                    this._cargoBayDigital[3] = ((0x08 & this._sensorData[36]) != 0);
                    // Bytes 37 and 38 are signed and stored without scaling.
                    this.temp = (sbyte)this._sensorData[37];
                    this.temp <<= 8;
                    this.temp += this._sensorData[38];
                    this._cargoBayAnalog = temp;
                    // Bytes 44 to 45, 48 to 49 and 50 to 51 are signed and divided by 1000 into
                    // the three velocities. Bytes 46 and 47 are skipped.
                    this.temp = (sbyte)this._sensorData[44];
                    this.temp <<= 8;
                    this.temp += this._sensorData[45];
                    this._velocitySensor[0] = this.temp / 1000.0;
                    this.temp = (sbyte)this._sensorData[48];
                    this.temp <<= 8;
                    this.temp += this._sensorData[49];
                    this._velocitySensor[1] = this.temp / 1000.0;
                    this.temp = (sbyte)this._sensorData[50];
                    this.temp <<= 8;
                    this.temp += this._sensorData[51];
                    this._velocitySensor[2] = this.temp / 1000.0;

                }
            }//end if


            // Writes new information to serial port:
            lock (_thisLock)
            {
                // Actuator commands are resent on every scan, even when the read failed, using
                // whatever the properties last stored. Each send overwrites the shared _command
                // bytes left by the previous one.
                this.setDriveSpeed(this._driveSpeed[0], this._driveSpeed[1]);
                this.setDigtalOut(_digitalOutput[0], _digitalOutput[1], _digitalOutput[2]);
                this.setDigtalOutLSD(_digitalOutputLSD[0], _digitalOutputLSD[1], _digitalOutputLSD[2]);
                this.setLEDS(this._leds[0], this._leds[1]);
            }
        }
        //end update...
        //####################################################

        private void stopActuators()
        {
            // The zeros are sent directly without changing _driveSpeed, _digitalOutput,
            // _digitalOutputLSD or _leds, so a later updateIO sends the stored values again.
            this.setDriveSpeed(0, 0);
            this.setDigtalOut(false, false, false);
            this.setDigtalOutLSD(false, false, false);
            this.setLEDS(false, false);
        }
        //##################################################

        // Sends LED status to Create:
        public void setLEDS(bool play, bool advance)
        {
            // Opcode 139: byte 1 holds the LED bits (advance = 8, play = 2), byte 2 the power
            // LED colour and byte 3 its intensity.
            this._command[0] = 139;
            this._command[2] = 0;
            this._command[3] = 255;

            // Example: play and advance both true give 2 + 8 = 10; neither gives 0.
            int sum = 0;
            sum = sum + ((advance == false) ? 0 : 8);
            sum = sum + ((play == false) ? 0 : 2);
            this._command[1] = (byte)sum;

            try
            {
                this._serialPort.Write(this._command, 0, 4);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }
        }

        // Sends Drive Speed command to Create
        public void setDriveSpeed(double distSpeed, double angleSpeed)
        {
            // This builds the five-byte command 137, velocity high, velocity low, radius high,
            // radius low, each value as signed 16-bit big-endian. Per the _driveSpeed field
            // comment, distSpeed arrives in m/s and angleSpeed in rad/s.
            byte velMSB, velLSB, radLSB;
            velMSB = 0;
            velLSB = 0;
            radLSB = 0;
            byte radMSB = 0;
            double computedRadius = 0;

            if (angleSpeed == 0)
            {  // straight case
                radMSB = 128; // send max value
                radLSB = 0;
                // Example: 0.3 m/s becomes 300, inside the ±500 clamp, giving bytes 0x01, 0x2C.
                // -0.3 gives -300, whose two's-complement bytes are 0xFE, 0xD4.
                distSpeed = distSpeed * 1000;
                distSpeed = Math.Min(500, distSpeed);
                distSpeed = Math.Max(-500, distSpeed);
                velMSB = (byte)((int)distSpeed >> 8);
                velLSB = (byte)((int)distSpeed & 0xFF);
            }
            else if (distSpeed == 0)
            {       // Spin in place
                // Spin speed is 258 times |angleSpeed|, halved, so 1 rad/s gives 129. The value is
                // never negative; the direction comes from the radius bytes below.
                distSpeed = 258.0 * Math.Abs(angleSpeed) / 2;
                distSpeed = Math.Min(500, distSpeed);
                distSpeed = Math.Max(-500, distSpeed);
                velMSB = (byte)((int)distSpeed >> 8);
                velLSB = (byte)((int)distSpeed & 0xFF);
                // The radius is -1 (bytes 255, 255) for a negative angleSpeed and +1 (bytes 0, 1)
                // for a positive one.
                if (angleSpeed < 0)
                {
                    radMSB = 255;
                    radLSB = 255; // turns CCW
                }
                else
                {
                    radMSB = 0;
                    radLSB = 1;
                }
            }
            else
            {
                distSpeed = distSpeed * 1000;
                distSpeed = Math.Min(500, distSpeed);
                distSpeed = Math.Max(-500, distSpeed);

                velMSB = (byte)((int)distSpeed >> 8);
                velLSB = (byte)((int)distSpeed & 0xFF);
                // The radius is the clamped speed in mm/s divided by the turn rate, so 0.2 m/s at
                // 0.5 rad/s gives 200 / 0.5 = 400, bytes 0x01, 0x90. Results beyond ±2000 are
                // clamped.
                computedRadius = distSpeed / angleSpeed;
                computedRadius = Math.Min(2000, computedRadius);
                computedRadius = Math.Max(-2000, computedRadius);
                radMSB = (byte)((int)computedRadius >> 8);
                radLSB = (byte)((int)computedRadius & 0xFF);

            }
            // At five bytes, this is the longest command sent, which matches the length of
            // _command.
            this._command[0] = 137;
            this._command[1] = velMSB;
            this._command[2] = velLSB;
            this._command[3] = radMSB;
            this._command[4] = radLSB;

            try
            {
                this._serialPort.Write(this._command, 0, 5);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }
        }

        //sets high power digital output
        private void setDigtalOut(bool digitalOutput0, bool digitalOutput1, bool digitalOutput2)
        {
            this._command[0] = 147;
            // Byte 1 is rebuilt from zero and the bits 1, 2 and 4 are added. Example: outputs 0
            // and 2 on give 5, and any output not passed as true is switched off.
            this._command[1] = 0;
            this._command[1] += (byte)((digitalOutput0 == false) ? 0 : 1);
            this._command[1] += (byte)((digitalOutput1 == false) ? 0 : 2);
            this._command[1] += (byte)((digitalOutput2 == false) ? 0 : 4);

            try
            {
                this._serialPort.Write(this._command, 0, 2);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }


        }

        //sets low power digital outputs
        private void setDigtalOutLSD(bool digitalOutputLSD0, bool digitalOutputLSD1, bool digitalOutputLSD2)
        {
            // Opcode 138 drives the low side drivers with the bits in byte 1 (1, 2, 4).
            this._command[0] = 138;
            // As in setDigtalOut, byte 1 starts from zero on each call, so the previous state of
            // the drivers is not kept.
            this._command[1] = 0;
            this._command[1] += (byte)((digitalOutputLSD0 == false) ? 0 : 1);
            this._command[1] += (byte)((digitalOutputLSD1 == false) ? 0 : 2);
            this._command[1] += (byte)((digitalOutputLSD2 == false) ? 0 : 4);

            try
            {
                this._serialPort.Write(this._command, 0, 2);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }
        }


        // configure port for specified system
        public void configure(string device, int speed, double scanRate)
        {

            // Only a rate at least as large as the current one, 0.1 s from the constructor, is
            // accepted, so passing 0.05 keeps 0.1. The ScanRate setter has no such limit.
            if (scanRate >= this._scanRate)
            {
                this._scanRate = scanRate;
            }
            //defines the serialPort object, and sets baud rate and port
            this._serialPort = new SerialPort();
            this._serialPort.PortName = device;
            this._serialPort.BaudRate = speed;
            this._serialPort.ReadTimeout = 500;

            //opens serial port for communication
            try
            {
                // A failure to open is only logged. The start-up writes below still run, and each
                // logs its own failure.
                this._serialPort.Open();
            }
            catch
            {
                System.Console.WriteLine(" Serial Open error:: Serial Port not connected");
            }
            // wait 500 ms to let Open Interface perform a startup test
                       

            Thread.Sleep(500);

            // The three bytes 128, 130 and 132 are sent in this order, 30 ms apart, before any
            // updateIO request can run.
            this._command[0] = 128;
            try
            {
                this._serialPort.Write(this._command, 0, 1);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }

            Thread.Sleep(30);

            this._command[0] = 130;
            try
            {
                this._serialPort.Write(this._command, 0, 1);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }

            Thread.Sleep(30);

            this._command[0] = 132;
            try
            {
                this._serialPort.Write(this._command, 0, 1);
            }
            catch
            {
                System.Console.WriteLine(" Serial Write error:: Serial Port not communicating");
            }
            Thread.Sleep(30);
        }//Configure


        /// <summary>
        /// Replacing the object changes only locks taken after the swap; anyone already inside a
        /// lock keeps the old object.
        /// </summary>
        public object Lock
        {
            get
            {
                return this._thisLock;
            }
            set
            {
                this._thisLock = value;
            }
        }
        public Boolean DataInteg
        {
            get
            {
                return this._dataInteg;
            }
        }
        /// <summary>
        /// The array getters return the fields themselves, so callers see the elements change as
        /// updateIO writes them. The slot modules read them only while holding Lock.
        /// </summary>
        public bool[] WheelDrops
        {
            get
            {
                return this._wheelDrops;
            }
        }

        public bool[] BumpSensors
        {
            get
            {
                return this._bumpSensors;
            }
        }
        public bool Wall
        {
            get
            {
                return this._wallData;
            }
        }
        public bool[] CliffSensors
        {
            get
            {
                return this._cliffSensors;
            }
        }
        public bool VirtualWall
        {
            get
            {
                return this._virtualWall;
            }
        }
        public bool[] MotorOverCurrents
        {
            get
            {
                return this._motorOverCurrents;
            }
        }
        public int InfraredCommand
        {
            get
            {
                return this._infraredCommand;
            }
        }

        public bool[] Buttons
        {
            get
            {
                return this._buttons;
            }
        }
        /// <summary>
        /// Holds distance in m and angle in rad, summed by updateIO since the last reset.
        /// CreateRobotPosition2D sets both elements back to zero after reading them.
        /// </summary>
        public double[] DeltaPosition
        {
            get
            {
                return this._dPos;
            }
            set
            {
                this._dPos = value;
            }
        }
        public double[] PowerSystem
        {
            get
            {
                return this._powerSystem;
            }
        }

        /// <summary>
        /// Element 0 is m/s and element 1 is rad/s. updateIO reads them on every scan, so writes
        /// take effect at the next scan.
        /// </summary>
        public double[] DriveSpeed
        {
            get
            {
                return this._driveSpeed;
            }
            set
            {
                this._driveSpeed = value;
            }
        }
        /// <summary>
        /// This setter bypasses the minimum that configure enforces. The slot modules copy the rate
        /// only in their constructors, so later changes do not reach them.
        /// </summary>
        public double ScanRate
        {
            get
            {
                return this._scanRate;
            }
            set
            {
                this._scanRate = value;
            }
        }
        public double[] Velocity
        {
            get
            {
                return this._velocitySensor;

            }
        }

        public double CargoBayAnalog
        {
            get
            {
                return this._cargoBayAnalog;
            }
        }
        public bool[] CargoBayDigitals
        {
            get
            {
                return this._cargoBayDigital;
            }
        }

        /// <summary>
        /// These write-only setters only store into the arrays; the hardware sees a change at the
        /// next updateIO.
        /// </summary>
        public bool DigitalOutput0
        {
            set
            {
                this._digitalOutput[0] = value;
            }
        }
        public bool DigitalOutput1
        {
            set
            {
                this._digitalOutput[1] = value;
            }
        }
        public bool DigitalOutput2
        {
            set
            {
                this._digitalOutput[2] = value;
            }
        }
        public bool DigitalOutputLSD0
        {
            set
            {
                this._digitalOutputLSD[0] = value;
            }
        }
        public bool DigitalOutputLSD1
        {
            set
            {
                this._digitalOutputLSD[1] = value;
            }
        }
        public bool DigitalOutputLSD2
        {
            set
            {
                this._digitalOutputLSD[2] = value;
            }
        }
        public bool PlayLED
        {
            set
            {
                this._leds[0] = value;
            }
        }
        public bool AdvanceLED
        {
            set
            {
                this._leds[1] = value;
            }
        }
        //variable declerations:

        object _thisLock;
        /// <summary>
        /// Created in configure. updateIO, cleanUp and every command method write through it.
        /// </summary>
        private SerialPort _serialPort;
        private double _scanRate;                                      // desired rate of sensor update (seconds) 

        /// <summary>
        /// Time of the last update, in seconds derived from DateTime ticks.
        /// </summary>
        private double _previousScanTime;
        /// <summary>
        /// A scratch buffer shared by every outgoing command. Each command fills it from index 0
        /// before writing its own length.
        /// </summary>
        private byte[] _command = new byte[5];   
        private byte[] _sensorData = new byte[52];         // array for incoming sensor data.
        /// <summary>
        /// Starts false and becomes true only once a complete 52-byte packet has been read.
        /// </summary>
        private bool _dataInteg = new bool();      // data integrity flag, true if data has been recieved without errors

       
        private bool[] _wheelDrops = new bool[3];          // wheel drop sensors     0: Right 1: left 2: Caster
        private bool[] _bumpSensors = new bool[2];         // bump sensor bool        0: right 1: left
        private bool _wallData;                            // wall sensor bool
        private bool[] _cliffSensors = new bool[4];        // cliff sensor bool       0: left, 1: frontleft, 2: frontright, 3: right
        private bool _virtualWall;                         // virtual wall sensor bool
        private bool[] _motorOverCurrents = new bool[5];   // motor overcurrent bool  0:wheelRight 1:wheelLeftm, 2:sideAnterior, 3:vacuum, 4:mainBrush
        private int _infraredCommand = 255;                // infrared remote command data
        private bool[] _buttons = new bool[2];             // Button bools:     0:Clean/Spot, 1:Power
        private double[] _dPos = new double[2];            // Pos stores the incrimental distance and angle change 0: dist  1: angle

        ///battery info:
        private double[] _powerSystem = new double[6];

        //charge [milliamp Hours]  0:Charging state, 1:Battery Voltage[mV], 2:Battery Current[mA],    
        //capacity [miliamp Hours] 3:Battery temp, 4:Battery Charge[mAh], 5: Battery Capacity[mAh]

        //actuator stuff:
        private double[] _driveSpeed = new double[2];      // drive speed of robot  0: speed (m/s) 1: angular speed (rad/sec, CW+)

        private bool[] _digitalOutput = new bool[3];      // 3 high power outputs 0: SCP Drive On/Off 1: Operating Mode On/Off 2: Cleaning/Spot Motor On/Off
        private bool[] _digitalOutputLSD = new bool[3];    // 0: Low Side Driver 0 On/Off, 1: Low Side Driver 1 On/Off, 2: Low Side Driver 2 On/Off
        private bool[] _leds = new bool[2];                // 0: Play LED On/Off,  1:Advance LED On/Off

        private double[] _velocitySensor = new double[3];  // 0: Velocity Left, 1: Velocity Right, 2: Velocity Current
        private double _cargoBayAnalog ;                     // Cargo bay analog sensor input
        private bool[] _cargoBayDigital = new bool[4];     // Cargo Bay digital input stuff  0: Seek Dock bit, 1: Dock bit, 2: Spot Bit, 3: Dock/Seek Dock Bit

        /// <summary>
        /// Scratch value reused for each 16-bit decode; it holds only the field currently being
        /// built.
        /// </summary>
        int temp;
        
    }//end Create Class
    //############################################################


}//end namespace
