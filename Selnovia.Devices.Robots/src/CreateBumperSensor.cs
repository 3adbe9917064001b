/*
 * Publishes one bumper flag of a shared Create as slot outputs. Each activate call, once scanRate
 * has passed, first takes an optional probability from input 0. Then, under the robot's Lock, it
 * copies BumpSensors[0] or [1], chosen by sensorNumber, to output 0. Output 1 gets that
 * probability, or 0 when the robot's last packet failed. The robot is configured and polled
 * elsewhere; this class only reads its decoded fields.
 */
using System;
using Selnovia;

namespace Selnovia.Devices.Robots

{


    public class CreateBumperSensor : SlotModule
    {
        //Constructor
        public CreateBumperSensor(Create robot)
        {
            // Three outputs and one input are added, and activate writes outputs 0 and 1. The scan
            // rate is copied from the robot once, here.
            this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
            this._type = "BumperSensor";
            this._CreateRobot = robot;
            this._scanRate = this._CreateRobot.ScanRate;
            base.addOutput();
            base.addOutput();
            base.addOutput();
            base.addInput();
        }

        public override void activate()
        {
            // Updates the CreateBumper outputs every scanRate:
            if (Math.Abs(this._previousScanTime - System.DateTime.Now.Ticks * .0000001) >= this._scanRate)
            {
                this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
                if (this._input[0] != null)
                {
                    // The input's own lock is held while reading. A present value replaces _prob,
                    // which otherwise keeps its last value, 100 at the start.
                    lock (_input[0].Lock)
                    {
                        this.data = base.readInputNoLock(0, true);
                        if (this.data != null)
                            this._prob = ((CVar)this.data).ToDouble();
                    }
                }
                
                
                // The robot lock is taken before the output lock, the same order the other Create
                // modules use.
                lock (this._CreateRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Any sensorNumber other than 0 reads index 1.
                        if (this._sensorNumber == 0)
                        {
                            this._bumperData = this._CreateRobot.BumpSensors[0];
                        }
                        else
                        {
                            this._bumperData = this._CreateRobot.BumpSensors[1];
                        }
                        this._output[0].setData(this._bumperData);
                    }

                    if (this._CreateRobot.DataInteg == false)
                        this._output[1].setData(this._zeroProb);
                    else
                        this._output[1].setData(this._prob);
                }
            }
            // The debug text is set on every call, not only on scans that update the outputs.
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
        private int _sensorNumber;  // Sets whether this object is the Right bumper (0) or the Left Bumper (1) 
        private Create _CreateRobot;
        private string _debugText;
        private object data;
        
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private double _scanRate = .1;
        private CBool _bumperData = false; 
    } // end Create Bumper Sensor Class
    //######################################################################
} // end namespace
