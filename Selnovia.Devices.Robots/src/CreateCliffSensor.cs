/*
 * Publishes one of the four cliff flags of a shared Create as slot outputs. On each scan it takes
 * an optional probability from input 0. Then, under the robot's Lock, it copies the flag chosen by
 * sensorNumber to output 0. Output 1 gets the probability, or 0 when the robot's DataInteg is
 * false. configure sets the sensor index and can only raise the scan rate copied from the robot at
 * construction.
 */
using System;
using Selnovia;

namespace Selnovia.Devices.Robots

{


    public class CreateCliffSensor : SlotModule
    {
        public CreateCliffSensor(Create robot)
        {
            this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
            this._type = "CliffSensor";
            this._CreateRobot = robot;
            this._scanRate = this._CreateRobot.ScanRate;
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addInput();
        }

        public override void activate()
        {
            // Updates the Create Cliff Sensor outputs every scanRate:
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
                
                
                // Holding the robot lock keeps updateIO from decoding a new packet while the flag
                // and DataInteg are read.
                lock (this._CreateRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Numbers 0 to 2 select that sensor; any other value, including a negative
                        // one, reads index 3.
                        if (this._sensorNumber == 0)
                            this._cliffData = this._CreateRobot.CliffSensors[0];
                        else if (this._sensorNumber == 1)
                            this._cliffData = this._CreateRobot.CliffSensors[1];
                        else if (this._sensorNumber == 2)
                            this._cliffData = this._CreateRobot.CliffSensors[2];
                        else
                            this._cliffData = this._CreateRobot.CliffSensors[3];
                        this._output[0].setData(this._cliffData);
                    }

                    if (this._CreateRobot.DataInteg == false)
                        this._output[1].setData(this._zeroProb);
                    else
                        this._output[1].setData(this._prob);
                }
            }
            // The debug text is set on every call, whether or not the scan fired.
            base.setDebugText(ref this._debugText, 2, "");
        }// Activate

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
        private int _sensorNumber;
        private Create _CreateRobot;
        private string _debugText;
        private object data;
        
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private double _scanRate = .1;
        private CBool _cliffData = false;
    }//CreateCliffSensor
    //#########################
}//end of namespace
