/*
 * Turns a tele-operation window into stick and button values. At most once per _scanRate seconds,
 * activate polls the window handle through GUIFunctions for four flags and maps them to -100, 0 or
 * 100 on two axes. It rescales each axis into its configured range and publishes stick values on
 * outputs 0 to 3 and ten button values on outputs 4 to 13, with debug text on output 14. The
 * constructor creates the GUI application and window, and cleanUp destroys both.
 */
using System;
using System.Collections.Generic;

using Selnovia.Modules.GUI;

namespace Selnovia.Devices.IO
{
    public class SimpleLocalTeleOP : SlotModule
    {
        
        private double _previousScanTime;

        private double _scanRate = 0.1;
        private int _sensorNumber;

        private double _udData;
        private double _lrData;
        private bool w;
        private bool d;
        private bool s;
        private bool a;

        private string _debugText;

        private IntPtr _teleOp = System.IntPtr.Zero;

        private CDouble _prob = (CDouble)100;
        private CDouble _zeroProb = (CDouble)0;

        private List<CBool> _buttons = new List<CBool>();

        private CDouble _stick1UD = new CDouble(0);
        private CDouble _stick1LR = new CDouble(0);
        private CDouble _stick2UD = new CDouble(0);
        private CDouble _stick2LR = new CDouble(0);

        private double _stick1UDH = 1;
        private double _stick1UDL = -1;
        private double _stick1LRH = 1;
        private double _stick1LRL = -1;

        private double _stick2UDH = 1;
        private double _stick2UDL = -1;
        private double _stick2LRH = 1;
        private double _stick2LRL = -1;

        public SimpleLocalTeleOP(): base()
        {
            _type = "SimpleLocalTeleOPDisplay";

            // DateTime ticks are 100 ns, so multiplying by 1e-7 gives seconds.
            _previousScanTime = System.DateTime.Now.Ticks * .0000001;

            // Fourteen stick and button outputs plus a fifteenth at index 14 for debug text; the
            // single input is read at index 0.
            addOutputs(14);

            addOutput();
            addInput();

            int j;

            for (j = 0; j < 10; j++)
            {
                _buttons.Add(new CBool(false));
            }

            Selnovia.Modules.GUI.GUIFunctions.CreateGUIApplication();

            _teleOp = GUIFunctions.CreateSimpleTeleOp("SimpleLocalTeleOP");

            a = false;
            s = false;
            d = false;
            w = false;
        }

        public override void activate()
        {
            // Abs means a clock set backwards also triggers a scan instead of blocking until it
            // catches up.
            if (System.Math.Abs(_previousScanTime - System.DateTime.Now.Ticks * .0000001) >= _scanRate)
            {
                _previousScanTime = System.DateTime.Now.Ticks * .0000001;

                _scratch = "";

                if (_input[0] != null)
                {
                    lock (_input[0].Lock)
                    {
                        // The NoLock read is used because this input's lock is already held here.
                        _data = readInputNoLock(0, true);
                        if (_data != null)
                        {
                            _prob = (CDouble)((CVar)_data).ToDouble();
                        }
                    }
                }

                // GET TELEOP INFORMATION

                if (_teleOp != System.IntPtr.Zero)
                {
                    GUIFunctions.UpdateSimpleTeleOp(_teleOp, ref w, ref s, ref d, ref a);
                    // w takes priority over s, and a over d, so with both flags of a pair set the
                    // value is 100. If the handle is zero, the previous axis values are published
                    // again.
                    if (w == true)
                    {
                        _udData = 100.0;
                    }
                    else if (s == true)
                    {
                        _udData = -100.0;
                    }
                    else
                    {
                        _udData = 0;
                    }

                    if (a == true)
                    {
                        _lrData = 100.0;
                    }
                    else if (d == true)
                    {
                        _lrData = -100.0;
                    }
                    else
                    {
                        _lrData = 0;
                    }
                }

                lock (_output[0].Lock)
                {
                    _stick1UD.Data = scaleInput(_udData, _stick1UDH, _stick1UDL);
                    _output[0].setData(_stick1UD);
                }
                lock (_output[1].Lock)
                {
                    _stick1LR.Data = scaleInput(_lrData, _stick1LRH, _stick1LRL);
                    _output[1].setData(_stick1LR);
                }
                lock (_output[2].Lock)
                {
                    // The second stick has no source, so both of its axes always publish the
                    // midpoint of their range.
                    _stick2UD.Data = scaleInput(0, _stick2UDH, _stick2UDL);
                    _output[2].setData(_stick2UD);
                }
                lock (_output[3].Lock)
                {
                    _stick2LR.Data = scaleInput(0, _stick2LRH, _stick2LRL);
                    _output[3].setData(_stick2LR);
                }
                int j;
                // Output j carries button j - 4, and each button is reset to false on every scan.
                for(j = 4; j < 14; j++)
                {
                    lock (_output[j].Lock)
                    {
                        _buttons[j -4] = (CBool) false;
                        _output[j].setData(_buttons[j-4]);
                    }
                
                }
               
                setDebugText(ref _debugText, 14, _scratch);
            }
        }

        public override void cleanUp()
        {
            GUIFunctions.DestroySimpleTeleOp(_teleOp);
            GUIFunctions.DestroyGUIApplication();
        }

        /// <summary>
        /// The scan interval can only be raised: a value below the current one, 0.1 s by default,
        /// is ignored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID, double stick1UDH, double stick1UDL, double stick1LRH, double stick1LRL, double stick2UDH, double stick2UDL, double stick2LRH, double stick2LRL)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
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
        /// Maps -100..100 linearly onto low..high. Example: 100 with high 1 and low -1 gives 1, and
        /// 0 gives 0; with high 0.5 and low 0, an input of 0 gives 0.25 and -100 gives 0.
        /// </summary>
        private double scaleInput(double input, double high, double low)
        {
            input = (input + 100) * (high - low) / 200 + low ;

            return input;
        }
    }
}
