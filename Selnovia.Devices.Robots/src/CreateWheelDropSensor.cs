/*
 * Publishes one of the three wheel-drop flags of a shared Create as slot outputs. On each scan it
 * takes an optional probability from input 0. Then, under the robot's Lock, it copies the flag
 * chosen by sensorNumber to output 0. Output 1 gets the probability, or 0 when the robot's
 * DataInteg is false. configure picks the wheel and can only raise the scan rate copied from the
 * robot in the constructor.
 */
using System;
using Selnovia;

namespace Selnovia.Devices.Robots

{


    public class CreateWheelDropSensor : SlotModule
    {
        public CreateWheelDropSensor(Create robot)
        {
            this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
            this._type = "WheelDropSensor";
            this._CreateRobot = robot;
            this._scanRate = this._CreateRobot.ScanRate;
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addInput();
        }

        public override void activate()
        {
            // Updates the Create Wheel Drop outputs every scanRate:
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
                        // Numbers 0 and 1 select those wheels; any other value reads index 2.
                        if (this._sensorNumber == 0)
                            this._dropData = this._CreateRobot.WheelDrops[0];
                        else if (this._sensorNumber == 1)
                            this._dropData = this._CreateRobot.WheelDrops[1];
                        else
                            this._dropData = this._CreateRobot.WheelDrops[2];
                        this._output[0].setData(this._dropData);
                    }

                    if (this._CreateRobot.DataInteg == false)
                        this._output[1].setData(this._zeroProb);
                    else
                        this._output[1].setData(this._prob);
                }
            }// Timing if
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
        private int _sensorNumber;  // Sets which of the 3 wheels this object is (0: Right 1:Left 2: Caster)
        private Create _CreateRobot;
        private string _debugText;
        private object data;

        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private double _scanRate = .1;
        private CBool _dropData = false;

    }//class Create Wheel Drop Sensor
    //########################################
}//namespace
