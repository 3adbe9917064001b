/*
 * Turns the distance and angle that Create sums in DeltaPosition into pose outputs. On each scan
 * it builds a delta pose for that scan, sets DeltaPosition back to zero, and adds the delta into
 * four independent running totals. Output 0 carries the delta, output 1 the probability (0 when
 * the robot's last packet failed), and outputs 2 to 5 the totals. Input 0 supplies the
 * probability; inputs 1 to 4 each call clear on one total when true. Because this class zeroes
 * DeltaPosition, any other reader of that property sees only what arrived since this module's last
 * scan.
 */
using System;
using Selnovia;

namespace Selnovia.Devices.Robots

{


    public class CreateRobotPosition2D : SlotModule
    {
        public CreateRobotPosition2D(Create robot)
        {
            this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
            this._type = "RobotPosition2D";
            this._CreateRobot = robot;
            // The scan rate is copied from the robot once; configure can only raise it afterwards.
            this._scanRate = this._CreateRobot.ScanRate;

            base.addOutput(); // SixDOF est pos
            base.addOutput(); // probablity
            base.addOutput(); // Accum. pos1
            base.addOutput(); // Accum. pos2
            base.addOutput(); // Accum. pos3
            base.addOutput(); // Accum. pos4
            base.addOutput(); // Accum. pos5
            base.addInput();
            base.addInput();
            base.addInput();
            base.addInput();
            base.addInput();
        }

        public override void activate()
        {

            // Updates the Robotic outputs every scanRate:
            if (Math.Abs(this._previousScanTime - System.DateTime.Now.Ticks * .0000001) >= this._scanRate)
            {
                this._previousScanTime = System.DateTime.Now.Ticks * .0000001;
                if (this._input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        // A value present on input 0 replaces _prob; otherwise the previous value,
                        // 100 at the start, is kept.
                        this.data = base.readInputNoLock(0, true);
                        if (this.data != null)
                            this._prob = ((CVar)this.data).ToDouble();
                    }
                }


                lock (this._CreateRobot.Lock)
                {

                    lock (_output[0].Lock)
                    {
                        // The delta takes the whole turn of the scan as yaw and places the
                        // distance along that yaw. Example: 0.1 m with π/2 rad gives X ≈ 0, Y =
                        // 0.1, Yaw = π/2.
                        this._positionData.Yaw = this._CreateRobot.DeltaPosition[1];
                        this._positionData.X = Math.Cos(this._positionData.Yaw) * this._CreateRobot.DeltaPosition[0];
                        this._positionData.Y = Math.Sin(this._positionData.Yaw) * this._CreateRobot.DeltaPosition[0];
                        this._output[0].setData(this._positionData);
                    }


                    // DeltaPosition is zeroed while the robot lock is still held, so updateIO
                    // cannot add to it between the read above and this reset.
                    this._CreateRobot.DeltaPosition[0] = 0;
                    this._CreateRobot.DeltaPosition[1] = 0;
                    if (this._CreateRobot.DataInteg == false)
                        this._output[1].setData(this._zeroProb);
                    else
                        this._output[1].setData(this._prob);
                }

                // Get Reset inputs
                if (this._input[1] != null)
                {
                    // A true value on input 1 calls clear on total 1 before this scan's delta is
                    // added to it.
                    lock (_input[1].Lock)
                    {
                        this.data = base.readInputNoLock(1, true);
                        if (this.data != null && ((CVar)this.data).ToBool() == true)
                        {
                            this._accumPosData1.clear();
                        }
                    }
                }
                if (this._input[2] != null)
                {
                    lock (_input[2].Lock)
                    {
                        this.data = base.readInputNoLock(2, true);
                        if (this.data != null && ((CVar)this.data).ToBool() == true)
                        {
                            this._accumPosData2.clear();
                        }
                    }
                }
                if (this._input[1] != null)
                {
                    lock (_input[1].Lock)
                    {
                        this.data = base.readInputNoLock(1, true);
                        if (this.data != null && ((CVar)this.data).ToBool() == true)
                        {
                            this._accumPosData1.clear();
                        }
                    }
                }

                if (this._input[2] != null)
                {
                    lock (_input[2].Lock)
                    {
                        this.data = base.readInputNoLock(2, true);
                        if (this.data != null && ((CVar)this.data).ToBool() == true)
                        {
                            this._accumPosData2.clear();
                        }
                    }
                }

                // Inputs 3 and 4 do the same for totals 3 and 4.
                if (this._input[3] != null)
                {
                    lock (_input[3].Lock)
                    {
                        this.data = base.readInputNoLock(3, true);
                        if (this.data != null && ((CVar)this.data).ToBool() == true)
                        {
                            this._accumPosData3.clear();
                        }
                    }
                }
                if (this._input[4] != null)
                {
                    lock (_input[4].Lock)
                    {
                        this.data = base.readInputNoLock(4, true);
                        if (this.data != null && ((CVar)this.data).ToBool() == true)
                        {
                            this._accumPosData4.clear();
                        }
                    }
                }
                // Update accumulated positions: each total turns this scan's delta by its own heading
                // before adding it, so a drive after a turn moves along the new heading.
                lock (_output[2].Lock)
                {
                    // Example: a total at yaw π/2 that receives delta X = 0.1, Y = 0 gains cos·0.1
                    // − sin·0 ≈ 0 in X and sin·0.1 + cos·0 = 0.1 in Y.
                    this._accumPosData1.X = this._accumPosData1.X + Math.Cos(this._accumPosData1.Yaw) * this._positionData.X - Math.Sin(this._accumPosData1.Yaw) * this._positionData.Y;
                    this._accumPosData1.Y = this._accumPosData1.Y + Math.Sin(this._accumPosData1.Yaw) * this._positionData.X + Math.Cos(this._accumPosData1.Yaw) * this._positionData.Y;
                    // Yaw is updated last, so both X and Y use the heading from before this scan's
                    // turn.
                    this._accumPosData1.Yaw = this._accumPosData1.Yaw + this._positionData.Yaw;
                    this._output[2].setData(this._accumPosData1);
                }

                lock (_output[3].Lock)
                {
                    // Totals 2 to 4 apply the same rotation, each by its own yaw, so after
                    // different resets they diverge.
                    this._accumPosData2.X = this._accumPosData2.X + Math.Cos(this._accumPosData2.Yaw) * this._positionData.X - Math.Sin(this._accumPosData2.Yaw) * this._positionData.Y;
                    this._accumPosData2.Y = this._accumPosData2.Y + Math.Sin(this._accumPosData2.Yaw) * this._positionData.X + Math.Cos(this._accumPosData2.Yaw) * this._positionData.Y;
                    this._accumPosData2.Yaw = this._accumPosData2.Yaw + this._positionData.Yaw;
                    this._output[3].setData(this._accumPosData2);
                }

                lock (_output[4].Lock)
                {
                    this._accumPosData3.X = this._accumPosData3.X + Math.Cos(this._accumPosData3.Yaw) * this._positionData.X - Math.Sin(this._accumPosData3.Yaw) * this._positionData.Y;
                    this._accumPosData3.Y = this._accumPosData3.Y + Math.Sin(this._accumPosData3.Yaw) * this._positionData.X + Math.Cos(this._accumPosData3.Yaw) * this._positionData.Y;
                    this._accumPosData3.Yaw = this._accumPosData3.Yaw + this._positionData.Yaw;
                    this._output[4].setData(this._accumPosData3);
                }

                lock (_output[5].Lock)
                {
                    this._accumPosData4.X = this._accumPosData4.X + Math.Cos(this._accumPosData4.Yaw) * this._positionData.X - Math.Sin(this._accumPosData4.Yaw) * this._positionData.Y;
                    this._accumPosData4.Y = this._accumPosData4.Y + Math.Sin(this._accumPosData4.Yaw) * this._positionData.X + Math.Cos(this._accumPosData4.Yaw) * this._positionData.Y;
                    this._accumPosData4.Yaw = this._accumPosData4.Yaw + this._positionData.Yaw;
                    this._output[5].setData(this._accumPosData4);
                }
            }

            // The debug text is set on every call, whether or not the scan fired.
            base.setDebugText(ref this._debugText, 6, "");
        }// Activate

        public override void cleanUp()
        {
        }

        public void configure(double scanRate, int sensorNumber, int ID)
        {
            // As in the other Create modules, a rate below the current one is ignored.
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

        /// <summary>
        /// This object is reused on every scan, and setData receives the same instance each time.
        /// </summary>
        private SixDOF _positionData = new SixDOF();
        /// <summary>
        /// Four totals, each paired with output 2 to 5 and reset input 1 to 4 in order.
        /// </summary>
        private SixDOF _accumPosData1 = new SixDOF();
        private SixDOF _accumPosData2 = new SixDOF();
        private SixDOF _accumPosData3 = new SixDOF();
        private SixDOF _accumPosData4 = new SixDOF();
    }//Class Create Robot Position
    //##################################################################
}//Namespace
