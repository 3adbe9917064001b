/*
 * Publishes one of the three velocities decoded by a shared Create as slot outputs. On each scan
 * it takes an optional probability from input 0. Then, under the robot's Lock, it copies the
 * velocity chosen by sensorNumber to output 0. Output 1 gets the probability, or 0 when the
 * robot's DataInteg is false. configure picks the velocity and can only raise the scan rate copied
 * from the robot in the constructor.
 */
using System;
using Selnovia;

namespace Selnovia.Devices.Robots

{


    public class CreateVelocitySensor : SlotModule
    {
        public CreateVelocitySensor(Create robot)
        {
            this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
            this._type = "VelocitySensor";
            this._CreateRobot = robot;
            this._scanRate = this._CreateRobot.ScanRate;
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addInput();

        }

        public override void activate()
        {
            // Updates the Create Velocity outputs every scanRate:
            if (Math.Abs(this._previousScanTime - System.DateTime.Now.Ticks * .0000001) >= this._scanRate)
            {
                this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
                if (this._input[0] != null)
                {
                    // A value present on input 0 replaces _prob; otherwise the previous value, 100
                    // at the start, is kept.
                    lock (_input[0].Lock)
                    {
                        this.data = base.readInputNoLock(0, true);
                        if (this.data != null)
                            this._prob = ((CVar)this.data).ToDouble();
                    }
                }
                
                // Holding the robot lock keeps updateIO from decoding a new packet while the
                // velocity and DataInteg are read.
                lock (this._CreateRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Index 0 is left and 1 is right; any other number, including a negative
                        // one, reads index 2.
                        if (this._sensorNumber == 0)
                            this._velocityData = this._CreateRobot.Velocity[0];
                        else if (this._sensorNumber == 1)
                            this._velocityData = this._CreateRobot.Velocity[1];
                        else
                            this._velocityData = this._CreateRobot.Velocity[2];
                        // The value is the one Create decoded from two signed bytes and divided by
                        // 1000.
                        this._output[0].setData(this._velocityData);
                    }

                    if (this._CreateRobot.DataInteg == false)
                        this._output[1].setData(this._zeroProb);
                    else
                        this._output[1].setData(this._prob);
                }

            }//timing If
            // The debug text is set on every call, whether or not the scan fired.
            base.setDebugText(ref this._debugText, 2, "");
        }// Activate method

        public override void cleanUp()
        {
        }

        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= this._scanRate)
            {
                this._scanRate = scanRate;
            }
            this._sensorNumber = sensorNumber;
            this._ID = ID;
        }

        private double _previousScanTime;
        private int _sensorNumber; //0: Left 1: Right 2: Current
        private Create _CreateRobot;
        private string _debugText;
        private object data;
        
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private double _scanRate = .1;
        private CDouble _velocityData = 0;
    }// Create Velocity Sensor Class
    //###############################
}//namespace
