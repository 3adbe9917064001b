/*
 * Turns one controller's 14 raw integers from the robot's TeleOp list into outputs at the scan
 * rate. The four stick axes are mapped linearly into configured ranges and published on outputs
 * 0–3, and the ten buttons become booleans on outputs 4–13. Output 14 carries debug text. The
 * constructor registers the controller's entry before configure runs, so configure's index check
 * counts it. Between scans, activate leaves outputs 0–13 unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    public class GameRobotTeleOpInput : SlotModule
    {
        #region Private member variables

        /// <summary>
        /// Starts at 100 and is overwritten by input 0 whenever that input has data. None of
        /// outputs 0–13 carries it.
        /// </summary>
        CDouble _prob = 100;
        CDouble _zeroProb = 0;

        private double _previousScanTime;
        private double _scanRate = 0.1;
        private int _sensorNumber;

        /// <summary>
        /// Ten entries are filled in the constructor, matching outputs 4–13 and TeleOp indices 4–13
        /// through i - 4.
        /// </summary>
        List<CBool> _buttons = new List<CBool>();
        CDouble _stick1UD = new CDouble(0);
        CDouble _stick1LR = new CDouble(0);
        CDouble _stick2UD = new CDouble(0);
        CDouble _stick2LR = new CDouble(0);

        /// <summary>
        /// Target ranges for the four axes, each defaulting to [-1, 1]. configure overwrites all
        /// eight without checking that high exceeds low.
        /// </summary>
        double _stick1UDH = 1;
        double _stick1UDL = -1;
        double _stick1LRH = 1;
        double _stick1LRL = -1;
        double _stick2UDH = 1;
        double _stick2UDL = -1;
        double _stick2LRH = 1;
        double _stick2LRL = -1;

        #endregion

        private GameRobot _gameRobot;

        private object data;

        private string _debugText;
        #region Constructors and Configuration

        /// <summary>
        /// Constructor of a GameRobotTeleOpInput object
        /// </summary>


        public GameRobotTeleOpInput(GameRobot robot)
        {
            _previousScanTime = DateTime.Now.Ticks * .0000001;//The period that represents this DateTime object, expressed in 100-nanosecond units.
            _type = "TeleOpController";
            _gameRobot = robot;
            _scanRate = _gameRobot.ScanRate;

            // Outputs 0–3 carry the scaled axes and 4–13 the buttons, using the same numbering as
            // the 14 TeleOp values.
            addOutputs(14);//enumerated as _output[0] to _output[13]
            addOutput();//enumerated as _output[14] debug message

            addInput();//enumerated as _input[0]

            // Registers this controller's entry so that configure can accept its index. Its 14
            // slots match the loop bounds in activate.
            _gameRobot.TeleOp.Add(new CIntArray(14));

            for (int i = 0; i < 10; i++)
            {
                _buttons.Add(new CBool(false));
            }
        }

        /// <summary>
        /// Function to activate the GameRobotTeleOpInput after it has been added to the scene
        /// </summary>
        public override void activate()
        {
            // Measures seconds since the last refresh. Math.Abs also triggers a refresh if the
            // clock steps back by at least the scan rate.
            if (Math.Abs(_previousScanTime - DateTime.Now.Ticks * .0000001) >= _scanRate)
            {
                _previousScanTime = DateTime.Now.Ticks * .0000001;

                //get input probability to set this object's probability
                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        data = readInputNoLock(0, true);
                        if (data != null)
                        {
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }

                lock (_output[0].Lock)
                {
                    _stick1UD.Data = scaleInput(_gameRobot.TeleOp[_sensorNumber].Data[0], _stick1UDH, _stick1UDL);
                    _output[0].setData(_stick1UD);
                }

                lock (_output[1].Lock)
                {
                    _stick1LR.Data = scaleInput(_gameRobot.TeleOp[_sensorNumber].Data[1], _stick1LRH, _stick1LRL);
                    _output[1].setData(_stick1LR);
                }

                lock (_output[2].Lock)
                {
                    _stick2UD.Data = scaleInput(_gameRobot.TeleOp[_sensorNumber].Data[2], _stick2UDH, _stick2UDL);
                    _output[2].setData(_stick2UD);
                }

                lock (_output[3].Lock)
                {
                    _stick2LR.Data = scaleInput(_gameRobot.TeleOp[_sensorNumber].Data[3], _stick2LRH, _stick2LRL);
                    _output[3].setData(_stick2LR);
                }

                for (int i = 4; i < 14; i++)
                {
                    lock (_output[i].Lock)
                    {
                        // Any nonzero raw value counts as pressed, so -1 and 100 both give true.
                        _buttons[i - 4] = _gameRobot.TeleOp[_sensorNumber].Data[i] != 0;
                        _output[i].setData(_buttons[i - 4]);
                    }
                }
            }

            // Runs on every call, even when the scan interval has not elapsed.
            setDebugText(ref _debugText, 14);

        }

        /// <summary>
        /// Function clean-up routine for the GameRobotTeleOpInput
        /// </summary>
        public override void cleanUp()
        {

        }

        public void configure(double scanRate, int sensorNumber, int ID, double stick1UDH, double stick1UDL, 
            double stick1LRH, double stick1LRL, double stick2UDH, double stick2UDL, double stick2LRH, double stick2LRL)
        {
            // Only raises the scan rate above the value copied from the robot at construction.
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }

            // An out-of-range index falls back to 0 instead of failing.
            if (sensorNumber >= 0 && sensorNumber < _gameRobot.TeleOp.Count)
            {
                _sensorNumber = sensorNumber;
            }
            else
            {
                _sensorNumber = 0;
            }

            _ID = ID;
            _stick1UDH = stick1UDH;
            _stick1UDL = stick1UDL;
            _stick1LRH = stick1LRH;
            _stick1LRL = stick1LRL;
            _stick2UDH = stick2UDH;
            _stick2UDL = stick2UDL;
            _stick2LRH = stick2LRH;
            _stick2LRL = stick2LRL;

        }
        
        /// <summary>
        /// Helper function to scale the input provided.
        /// </summary>
        /// <param name="input">Input to be scaled.  Assumed to be in range [-100 100].</param>
        /// <param name="high">High value to which to scale the input</param>
        /// <param name="low">Low value to which to scale the input</param>
        private double scaleInput(double input, double high, double low)
        {
            // Maps [-100, 100] linearly onto [low, high]. With the defaults, 50 gives 150 * 2 /
            // 200 - 1 = 0.5, -100 gives low and 100 gives high. Values outside that range are not
            // clamped, and a high below low inverts the axis.
            input = ((input + 100) * (high - low) / 200 + low);
            return input;
        }
        #endregion
    }
}
