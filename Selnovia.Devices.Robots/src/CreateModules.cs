/*
 * Wraps a Create robot object as a set of slot modules: sensor modules copy robot readings to
 * their outputs, and actuator modules write input setpoints back to the robot. Each module keeps
 * the robot it is built with and takes its starting scan period from the robot's ScanRate. After
 * construction, configure can lengthen that period and sets the sensor number and ID. Each
 * activate call does work only once the period has passed. Sensor modules read under the robot's
 * Lock and publish a probability next to each reading, which drops to zero whenever the robot's
 * DataInteg flag is false. Actuator modules latch an emergency-stop input that forces their robot
 * fields to zero or false.
 */
using System;
namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Publishes the robot's Wall flag on output 0 and a confidence value on output 1, on a timer
    /// set by the scan period.
    /// </summary>
    public class CreateWallSensor : SlotModule
    {
        /// <summary>
        /// Time of the last completed scan, in seconds (DateTime ticks are 100 ns, so ticks * 1e-7
        /// gives seconds).
        /// </summary>
        double _previousScanTime;
        int _sensorNumber;
        /// <summary>
        /// Confidence published with good data. It starts at 100 and keeps the last value read from
        /// input 0, so an unconnected input leaves 100 in place.
        /// </summary>
        private CDouble _prob = 100;
        /// <summary>
        /// Published in place of _prob whenever the robot reports that its data is not intact.
        /// </summary>
        private CDouble _zeroProb = 0;
        private Create _CreateRobot;
        private string _debugText;
        /// <summary>
        /// Minimum number of seconds between scans. The constructor overwrites it with the robot's
        /// ScanRate, and configure can only raise it.
        /// </summary>
        private double _scanRate = 0.1;
        private CBool _wallData = false;
        /// <summary>
        /// Holds the most recent object read from input 0 so it can be checked for null and cast to
        /// CVar.
        /// </summary>
        private Object data;

        /// <summary>
        /// The robot passes itself in, so every read in activate comes from that one shared Create
        /// instance and its Lock.
        /// </summary>
        public CreateWallSensor(Create robot)
        {
            // Seeding with the current time makes the first scan wait a full period instead of
            // running at once.
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "WallSensor";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            // Copies the robot's rate so sensor modules start in step with the robot; configure
            // can later raise it, never lower it.
            _scanRate = _CreateRobot.ScanRate;


            // Outputs are indexed in creation order: 0 carries the wall flag and 1 the
            // probability. Input 0 receives the probability value.
            addOutput();//Wall Sensor Data
            addOutput();
            addOutput();
            addInput();//Probability Data

        }

        #region Action
        /// <summary>
        /// Runs only when at least _scanRate seconds have passed since the last scan. Abs makes a
        /// backward clock jump count as elapsed time too, so a scan still happens. For example,
        /// with _scanRate 0.1, a previous time of 10.00 s and a current time of 10.05 s, nothing
        /// happens; at 10.12 s it scans.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // A null slot means nothing is connected, so the stored probability stays as it
                // was.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock) 
                    {
                        //read new input;
                        data = readInputNoLock(0);
                        // A null read leaves the previous _prob in place rather than resetting it.
                        // A non-null value must be a CVar or the cast throws.
                        if (data != null)
                        {
                            //save the input data
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                } 

                //lock so that input data cannot update during processing
                lock (_CreateRobot.Lock)
                {
                    // The output lock is taken inside the robot lock, so the robot value is
                    // captured and published as one step. Other modules that also take both locks
                    // should use the same order.
                    lock (_output[0].Lock)
                    {
                        _wallData = _CreateRobot.Wall;
                        _output[0].setData(_wallData);

                    }

                    // When the robot says its data is not intact, the reading is still published
                    // but its probability is forced to 0. Otherwise the stored _prob is sent.
                    if (!_CreateRobot.DataInteg)
                    {
                        _output[1].setData(_zeroProb);
                    }
                    else
                    {
                        _output[1].setData(_prob);
                    } //else client failure or missing data
                }
            }
            // Runs on every activate call, whether or not a scan happened this time.
            setDebugText(ref _debugText, 2, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// A scanRate smaller than the current period is ignored. For example, with a current
        /// period of 0.1, configure(0.05, …) keeps 0.1, while configure(0.5, …) sets 0.5. The
        /// sensor number and ID are always taken.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Works the same way as the wall sensor, but publishes the robot's CargoBayAnalog value as a
    /// CDouble on output 0, with the probability on output 1.
    /// </summary>
    public class CreateAnalogInputSensor : SlotModule
    {
        double _previousScanTime;
        int _sensorNumber;
        /// <summary>
        /// Starts at 100 and then follows input 0. A missing or null input keeps the last value.
        /// </summary>
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private Create _CreateRobot;
        private string _debugText;
        /// <summary>
        /// The constructor replaces this default with the robot's ScanRate.
        /// </summary>
        private double _scanRate = 0.1; //seconds
        private CDouble _analogData = 0;
        private Object data;

        public CreateAnalogInputSensor(Create robot)
        {
            // Seeded with the current time so the first scan happens one period after
            // construction.
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "AnalogSensor";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;


            // Output 0 is the analog value and output 1 the probability.
            addOutput();//Analog Sensor Data
            addOutput();
            addOutput();
            addInput();//Probability Data
        }
        #region Action
        /// <summary>
        /// Same timing as the other sensors: a scan runs once the absolute time since the last scan
        /// reaches _scanRate.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // Skips the probability update when no input is connected.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock) 
                    {
                        //read new input;
                        data = readInputNoLock(0);
                        // Only a non-null value updates _prob. The value must be a CVar.
                        if (data != null)
                        {
                            //save the input data
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }
                //lock so that input data cannot update during processing
                lock (_CreateRobot.Lock)
                {
                    // Reads CargoBayAnalog while holding both the robot lock and the output lock,
                    // so the value published is the one read in that same step.
                    lock (_output[0].Lock)
                    {
                        _analogData = _CreateRobot.CargoBayAnalog;
                        _output[0].setData(_analogData);

                    }

                    // A false DataInteg publishes 0 as the probability in place of _prob.
                    if (!_CreateRobot.DataInteg)
                    {
                        _output[1].setData(_zeroProb);
                    }
                    else
                    {
                        _output[1].setData(_prob);
                    } //else client failure or missing data
                }
            }
            // Called on every activate, including ones that skip the scan.
            setDebugText(ref _debugText, 2, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// The scan period can only grow. A smaller scanRate leaves the current one unchanged.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Publishes one of the robot's CargoBayDigitals entries, chosen by _sensorNumber, on output 0,
    /// with the probability on output 1.
    /// </summary>
    public class CreateDigitalInputSensor : SlotModule
    {
        double _previousScanTime;
        int _sensorNumber;
        /// <summary>
        /// Confidence sent with good data. It defaults to 100 and is replaced by each non-null
        /// value on input 0.
        /// </summary>
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private Create _CreateRobot;
        private string _debugText;
        private double _scanRate = 0.1;
        private CBool _digitalData = false;
        private Object data;

        /// <summary>
        /// Scan timing and probability handling work as in the other sensor modules. Only the
        /// chosen digital line differs.
        /// </summary>
        public CreateDigitalInputSensor(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "DigitalInputSensor";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;


            // Output 0 is the digital state and output 1 the probability.
            addOutput();//Digital Sensor Data
            addOutput();
            addOutput();
            addInput();//Probability Data
        }

        #region Action
        /// <summary>
        /// Reads the probability input, then publishes the selected digital line under the robot
        /// lock.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // With no connected input, _prob keeps its last value.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock) 
                    {
                        //read new input;
                        data = readInputNoLock(0);
                        // A non-null input is cast to CVar and converted to double.
                        if (data != null)
                        {
                            //save the input data
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }
                //lock so that input data cannot update during processing
                lock (_CreateRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Sensor numbers 0, 1 and 2 pick those indices. Any other value, including
                        // negative numbers or numbers above 3, falls through to index 3. For
                        // example, sensorNumber 7 reads CargoBayDigitals[3].
                        if (_sensorNumber == 0)
                        {
                            _digitalData = _CreateRobot.CargoBayDigitals[0];
                        }
                        else if (_sensorNumber == 1)
                        {
                            _digitalData = _CreateRobot.CargoBayDigitals[1];
                        }
                        else if (_sensorNumber == 2)
                        {
                            _digitalData = _CreateRobot.CargoBayDigitals[2];
                        }
                        else
                        {
                            _digitalData = _CreateRobot.CargoBayDigitals[3];
                        }
                        // Publishes the chosen line while still holding output 0's lock.
                        _output[0].setData(_digitalData);

                    }
                    // A false DataInteg publishes 0 as the probability.
                    if (!_CreateRobot.DataInteg)
                    {
                        _output[1].setData(_zeroProb);
                    }
                    else
                    {
                        _output[1].setData(_prob);
                    } //else client failure or missing data
                }
            }
            // Runs on every activate call.
            setDebugText(ref _debugText, 2, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// Sets which digital line activate reads. The scan period only changes when the new one is
        /// not smaller.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Publishes five motor over-current flags from the robot on outputs 0–4 and the probability on
    /// output 5.
    /// </summary>
    public class CreateMotorOverCurrentSensor : SlotModule
    {
        double _previousScanTime;
        int _sensorNumber;
        private Create _CreateRobot;
        private string _debugText;
        private Object data;
        /// <summary>
        /// Defaults to 100 and follows input 0 whenever it gives a non-null value.
        /// </summary>
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private double _scanRate = 0.1;
        /// <summary>
        /// Each flag keeps the last value copied from MotorOverCurrents and is re-sent with every
        /// scan.
        /// </summary>
        private CBool _motorOverCurrentData0 = false;
        private CBool _motorOverCurrentData1 = false;
        private CBool _motorOverCurrentData2 = false;
        private CBool _motorOverCurrentData3 = false;
        private CBool _motorOverCurrentData4 = false;

        /// <summary>
        /// Takes its starting scan period from the robot, as the other sensors do.
        /// </summary>
        public CreateMotorOverCurrentSensor(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "MotorOverCurrentSensor";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;


            // Outputs 0–4 carry the five flags and output 5 carries the probability.
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();

            addInput();//Probability Data
        }
        #region Action
        /// <summary>
        /// Set to the robot's MotorOverCurrents array under the robot lock. It must have at least
        /// five elements, or indexing throws.
        /// </summary>
        bool[] tempMotorData;
        /// <summary>
        /// After the scan-period check, reads the probability input, then copies and publishes all
        /// five flags inside one robot lock.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // Skips the probability update when no input is connected.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0);
                        // A non-null value is converted to double and kept as _prob.
                        if (data != null)
                        {
                            //save the input data
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }
                //lock so that input data cannot update during processing
                lock (_CreateRobot.Lock)
                {
                    // Taken inside the robot lock so all five flags come from the same robot
                    // state.
                    tempMotorData = _CreateRobot.MotorOverCurrents;

                    // Each output is written under its own lock, one after another, while the
                    // robot lock is still held.
                    lock (_output[0].Lock)
                    {
                        _motorOverCurrentData0 = tempMotorData[0];
                        _output[0].setData(_motorOverCurrentData0);
                    }
                    lock (_output[1].Lock)
                    {
                        _motorOverCurrentData1 = tempMotorData[1];
                        _output[1].setData(_motorOverCurrentData1);
                    }
                    lock (_output[2].Lock)
                    {
                        _motorOverCurrentData2 = tempMotorData[2];
                        _output[2].setData(_motorOverCurrentData2);
                    }
                    lock (_output[3].Lock)
                    {
                        _motorOverCurrentData3 = tempMotorData[3];
                        _output[3].setData(_motorOverCurrentData3);
                    }
                    lock (_output[4].Lock)
                    {
                        _motorOverCurrentData4 = tempMotorData[4];
                        _output[4].setData(_motorOverCurrentData4);
                    }
                    // The probability shares output 5 and is forced to 0 when the robot's data is
                    // not intact.
                    if (!_CreateRobot.DataInteg)
                    {
                        _output[5].setData(_zeroProb);
                    }
                    else
                    {
                        _output[5].setData(_prob);
                    } //else client failure or missing data
                }
            }
            // Called on every activate, with 6 here instead of the 2 used by the single-value
            // sensors.
            setDebugText(ref _debugText, 6, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// The scan period only grows, and the sensor number and ID are always stored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Publishes six power-system values from the robot on outputs 0–5 and the probability on
    /// output 6.
    /// </summary>
    public class CreatePowerSystem : SlotModule
    {
        double _previousScanTime;
        int _sensorNumber;
        private Create _CreateRobot;
        private string _debugText;
        private Object data;
        /// <summary>
        /// Confidence sent with good data. It starts at 100 and is updated from input 0.
        /// </summary>
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private double _scanRate = 0.1;
        /// <summary>
        /// Each field keeps the last value copied from the robot's PowerSystem array.
        /// </summary>
        private CDouble _powerSystemData0 = false;
        private CDouble _powerSystemData1 = false;
        private CDouble _powerSystemData2 = false;
        private CDouble _powerSystemData3 = false;
        private CDouble _powerSystemData4 = false;
        private CDouble _powerSystemData5 = false;

        /// <summary>
        /// Scan timing and probability behave as in the other sensor modules.
        /// </summary>
        public CreatePowerSystem(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "PowerSystem";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;


            // Outputs 0–5 carry the power values and output 6 carries the probability.
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addOutput();
            addInput();//Probability Data
        }
        #region Action
        /// <summary>
        /// Set to the robot's PowerSystem array inside the robot lock. It must hold at least six
        /// values, or indexing throws.
        /// </summary>
        double[] tempPowerData;
        /// <summary>
        /// Once the scan period has passed, reads the probability input, then publishes the six
        /// values and the probability under the robot lock.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // When nothing is connected, _prob keeps its previous value.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0);
                        // Only non-null values replace _prob. The value is cast to CVar.
                        if (data != null)
                        {
                            //save the input data
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }
                //lock so that input data cannot update during processing
                lock (_CreateRobot.Lock)
                {
                    // Read once under the robot lock so all six outputs come from one snapshot of
                    // the robot's state.
                    tempPowerData = _CreateRobot.PowerSystem;

                    // Each value is stored and published under its own output lock, in index
                    // order.
                    lock (_output[0].Lock)
                    {
                        _powerSystemData0 = tempPowerData[0];
                        _output[0].setData(_powerSystemData0);
                    }
                    lock (_output[1].Lock)
                    {
                        _powerSystemData1 = tempPowerData[1];
                        _output[1].setData(_powerSystemData1);
                    }
                    lock (_output[2].Lock)
                    {
                        _powerSystemData2 = tempPowerData[2];
                        _output[2].setData(_powerSystemData2);
                    }
                    lock (_output[3].Lock)
                    {
                        _powerSystemData3 = tempPowerData[3];
                        _output[3].setData(_powerSystemData3);
                    }
                    lock (_output[4].Lock)
                    {
                        _powerSystemData4 = tempPowerData[4];
                        _output[4].setData(_powerSystemData4);
                    }
                    lock (_output[5].Lock)
                    {
                        _powerSystemData5 = tempPowerData[5];
                        _output[5].setData(_powerSystemData5);
                    }
                    // A false DataInteg publishes 0 as the probability on output 6.
                    if (!_CreateRobot.DataInteg)
                    {
                        _output[6].setData(_zeroProb);
                    }
                    else
                    {
                        _output[6].setData(_prob);
                    } //else client failure or missing data
                }
            }
            // Runs on every activate call, with 7 passed here.
            setDebugText(ref _debugText, 7, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// A scanRate below the current period is ignored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Publishes the robot's InfraredCommand value as a CInt on output 0 and the probability on
    /// output 1.
    /// </summary>
    public class CreateRemoteControlCommand : SlotModule
    {
        double _previousScanTime;
        int _sensorNumber;
        private Create _CreateRobot;
        private string _debugText;
        private Object data;
        /// <summary>
        /// Defaults to 100 and follows non-null values on input 0.
        /// </summary>
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private double _scanRate = 0.1;
        private CInt _infraredData = 0;

        /// <summary>
        /// Takes its starting scan period from the robot, as the other sensors do.
        /// </summary>
        public CreateRemoteControlCommand(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "RemoteControlCommand";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;


            // Output 0 carries the command and output 1 its probability. Input 0 supplies the
            // probability.
            addOutput();//Remote Control Command Data
            addOutput();//Prob of Data being accurate
            addOutput();
            addInput();//Probability Data
        }
        #region Action
        /// <summary>
        /// Publishes the latest infrared command and its probability each time the scan period
        /// passes.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // Skips the input when none is connected.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0);
                        // A non-null input must be a CVar. Its double value becomes the new _prob.
                        if (data != null)
                        {
                            //save the input data
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }

                //lock so that input data cannot update during processing
                lock (_CreateRobot.Lock)
                {
                    // Reads and publishes the command under both the robot lock and the output
                    // lock.
                    lock (_output[0].Lock)
                    {
                        _infraredData = _CreateRobot.InfraredCommand;
                        _output[0].setData(_infraredData);

                    }

                    // When the robot's data is not intact, 0 is published as the probability.
                    if (!_CreateRobot.DataInteg)
                    {
                        _output[1].setData(_zeroProb);
                    }
                    else
                    {
                        _output[1].setData(_prob);
                    } //else client failure or missing data
                }
            }
            // Runs on every activate call.
            setDebugText(ref _debugText, 2, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// Raises the scan period only, and stores the sensor number and ID.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Publishes one of the robot's two Buttons entries, chosen by _sensorNumber, on output 0, with
    /// the probability on output 1.
    /// </summary>
    public class CreateButton : SlotModule
    {
        double _previousScanTime;
        int _sensorNumber;
        /// <summary>
        /// Starts at 100 and keeps the last non-null value from input 0.
        /// </summary>
        private CDouble _prob = 100;
        private CDouble _zeroProb = 0;
        private Create _CreateRobot;
        private string _debugText;
        private double _scanRate = 0.1;
        private CBool _buttonData = false;
        private Object data;
        /// <summary>
        /// Like the other sensors, it takes the robot's ScanRate and sets up three outputs and one
        /// input.
        /// </summary>
        public CreateButton(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "Button";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;

            addOutput();
            addOutput();
            addOutput();
            addInput();
        }

        #region Action
        /// <summary>
        /// Timing and locking follow the other sensor modules. Only the button selection differs.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // With no connected input, _prob stays unchanged.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0);
                        // Non-null values are cast to CVar and converted to double.
                        if (data != null)
                        {
                            //save the input data
                            _prob = ((CVar)data).ToDouble();
                        }
                    }
                }
                //lock so that input data cannot update during processing
                lock (_CreateRobot.Lock)
                {
                    lock (_output[0].Lock)
                    {
                        // Sensor number 0 reads Buttons[0]. Every other value, including
                        // negatives, reads Buttons[1]. For example, sensorNumber 5 reads
                        // Buttons[1].
                        if (_sensorNumber == 0)
                        {
                            _buttonData = _CreateRobot.Buttons[0];
                        }
                        else
                        {
                            _buttonData = _CreateRobot.Buttons[1];
                        }
                        // Published under output 0's lock, inside the robot lock.
                        _output[0].setData(_buttonData);

                    }

                    // A false DataInteg publishes 0 as the probability.
                    if (!_CreateRobot.DataInteg)
                    {
                        _output[1].setData(_zeroProb);
                    }
                    else
                    {
                        _output[1].setData(_prob);
                    } //else client failure or missing data
                }
            }
            // Called on every activate.
            setDebugText(ref _debugText, 2, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// The sensor number chosen here decides which button activate reads.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Turns a motion input and an emergency-stop input into the robot's two DriveSpeed entries.
    /// </summary>
    public class CreateMotionSystem2D : SlotModule
    {
        /// <summary>
        /// Latched stop flag from input 0. It keeps its last value when the input is missing or
        /// gives null.
        /// </summary>
        bool _eStop;
        double _previousScanTime;
        int _sensorNumber;
        private Create _CreateRobot;

        private string _debugText;
        private double _scanRate = 0.1;
        private Object data;
        /// <summary>
        /// Holds the last motion command copied in from input 1. It starts as a new SixDOF, so its
        /// fields start at SixDOF's defaults.
        /// </summary>
        private SixDOF _motionData = new SixDOF();

        /// <summary>
        /// Inputs are 0 for the stop flag and 1 for the motion command. One output is created.
        /// </summary>
        public CreateMotionSystem2D(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "MotionSystem2D";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;

            addInput();
            addInput();

            //add _output[0];
            addOutput();
        }

        #region Action
        /// <summary>
        /// After the scan-period check, reads the stop flag and the motion command, then writes
        /// DriveSpeed from them.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // Reads the stop input first so the drive decision in this scan uses the current
                // flag.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0, false);
                        // A non-null value is converted with ToBool and replaces _eStop. A null
                        // read keeps the previous state.
                        if (data != null)
                        {
                            //save the input data
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }

                // The motion input is copied into _motionData rather than stored by reference.
                if (_input[1] != null)
                {
                    //lock input threads
                    lock (_input[1].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(1, false);
                        // Only a non-null value is copied, so a missing command leaves the
                        // previous motion in place.
                        if (data != null)
                        {
                            //save the input data
                            ((SixDOF)data).copyTo(_motionData);
                        }
                    }
                }

                {
                    // A set stop flag overrides the motion command and zeroes both drive entries
                    // on every scan.
                    if (_eStop)
                    {
                        //stop the robot
                        _CreateRobot.DriveSpeed[0] = 0;
                        // Both entries are zeroed so neither speed nor yaw stays at an old value.
                        _CreateRobot.DriveSpeed[1] = 0;
                    }
                    else
                    {
                        //input
                        _CreateRobot.DriveSpeed[0] = Math.Sign(_motionData.X) * Math.Sqrt(_motionData.Y * _motionData.Y + _motionData.X * _motionData.X);
                        // DriveSpeed[0] is the planar magnitude with the sign of X: X = -3, Y = 4
                        // gives -5. When X is 0, Sign is 0, so the speed is 0 even when Y is not.
                        // DriveSpeed[1] takes Yaw unchanged.
                        _CreateRobot.DriveSpeed[1] = _motionData.Yaw;
                    }
                }
            }
            // Called on every activate, with 0 passed here.
            setDebugText(ref _debugText, 0, "");
        }
        #endregion

        #region CleanUp
        /// <summary>
        /// Stops the drive when the module is cleaned up by zeroing both speed entries.
        /// </summary>
        public override void cleanUp()
        {

            _CreateRobot.DriveSpeed[0] = 0;
            _CreateRobot.DriveSpeed[1] = 0;
        }
        #endregion

        /// <summary>
        /// The scan period can only grow. The sensor number and ID are stored.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Drives one of the robot's three DigitalOutput flags from a setpoint on input 1, with a stop
    /// flag on input 0 that forces it to false.
    /// </summary>
    public class CreateDigitalOutput : SlotModule
    {
        /// <summary>
        /// Latched stop flag. A missing or null input 0 keeps its last value.
        /// </summary>
        bool _eStop;
        double _previousScanTime;
        int _sensorNumber;
        /// <summary>
        /// Last setpoint read from input 1. activate writes it while the stop flag is clear, and
        /// cleanUp writes it too.
        /// </summary>
        private bool _digitalSP;
        private Create _CreateRobot;

        private string _debugText;
        private double _scanRate = 0.1;
        private Object data;

        /// <summary>
        /// Inputs are 0 for the stop flag and 1 for the setpoint. One output is created.
        /// </summary>
        public CreateDigitalOutput(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "DigitalOutput";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;

            addInput();
            addInput();

            addOutput();
        }
        #region Action
        /// <summary>
        /// Reads the stop flag and the setpoint, then writes the selected robot output once the
        /// scan period has passed.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // The stop flag is read before the setpoint, matching the other actuator modules.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0, false);
                        // Non-null values replace _eStop. Null keeps the latched state.
                        if (data != null)
                        {
                            //save the input data
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }

                // A missing setpoint input leaves _digitalSP at its last value, which starts as
                // false.
                if (_input[1] != null)
                {
                    //lock input threads
                    lock (_input[1].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(1);
                        // The setpoint is taken from the CVar's boolean value.
                        if (data != null)
                        {
                            //save the input data
                            _digitalSP = ((CVar)data).ToBool();
                        }
                    }
                }

                {
                    // Sensor numbers 0 and 1 pick DigitalOutput0 and DigitalOutput1. Any other
                    // value, such as -1 or 4, writes DigitalOutput2.
                    if (_eStop)
                    {
                        //stop the robot
                        if (_sensorNumber == 0) _CreateRobot.DigitalOutput0 = false;
                        else if (_sensorNumber == 1) _CreateRobot.DigitalOutput1 = false;
                        else _CreateRobot.DigitalOutput2 = false;
                    }
                    else
                    {
                        //input
                        if (_sensorNumber == 0) _CreateRobot.DigitalOutput0 = _digitalSP;
                        else if (_sensorNumber == 1) _CreateRobot.DigitalOutput1 = _digitalSP;
                        else _CreateRobot.DigitalOutput2 = _digitalSP;
                    }
                }
            }
            // Called on every activate.
            setDebugText(ref _debugText, 0, "");
        }
        #endregion

        #region CleanUp
        /// <summary>
        /// Writes the last setpoint to the selected output, not false, so the output keeps the
        /// commanded state; while the emergency stop is latched it writes false.
        /// </summary>
        public override void cleanUp()
        {
            // The same selection applies: any sensor number other than 0 or 1 writes
            // DigitalOutput2.
            if (_sensorNumber == 0) _CreateRobot.DigitalOutput0 = _digitalSP && !_eStop;
            else if (_sensorNumber == 1) _CreateRobot.DigitalOutput1 = _digitalSP && !_eStop;
            else _CreateRobot.DigitalOutput2 = _digitalSP && !_eStop;
        }
        #endregion

        /// <summary>
        /// The sensor number set here chooses which robot output activate and cleanUp write.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Like the digital output module, but it writes the robot's DigitalOutputLSD0–2 flags.
    /// </summary>
    public class CreateDigitalOutputLSD : SlotModule
    {
        /// <summary>
        /// Latched stop flag. It is kept when input 0 is missing or null.
        /// </summary>
        bool _eStop;
        double _previousScanTime;
        int _sensorNumber;
        /// <summary>
        /// Last setpoint from input 1. It starts as false.
        /// </summary>
        private bool _digitalSP;
        private Create _CreateRobot;

        private string _debugText;
        private double _scanRate = 0.1;
        private Object data;

        /// <summary>
        /// Inputs are 0 for the stop flag and 1 for the setpoint. One output is created.
        /// </summary>
        public CreateDigitalOutputLSD(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "DigitalOutputLSD";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;

            addInput();
            addInput();

            addOutput();
        }
        #region Action
        /// <summary>
        /// Writes the selected LSD output once per scan period, forcing false while the stop flag
        /// is set.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // The stop flag is read before the setpoint.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0, false);
                        // Only non-null values change _eStop.
                        if (data != null)
                        {
                            //save the input data
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }

                // When nothing is connected, the setpoint keeps its last value.
                if (_input[1] != null)
                {
                    //lock input threads
                    lock (_input[1].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(1);
                        // The setpoint is the CVar's boolean value.
                        if (data != null)
                        {
                            //save the input data
                            _digitalSP = ((CVar)data).ToBool();
                        }
                    }
                }

                {
                    // Sensor numbers 0 and 1 pick DigitalOutputLSD0 and DigitalOutputLSD1. Any
                    // other value writes DigitalOutputLSD2.
                    if (_eStop)
                    {
                        //stop the robot
                        if (_sensorNumber == 0) _CreateRobot.DigitalOutputLSD0 = false;
                        else if (_sensorNumber == 1) _CreateRobot.DigitalOutputLSD1 = false;
                        else _CreateRobot.DigitalOutputLSD2 = false;
                    }
                    else
                    {
                        //input
                        if (_sensorNumber == 0) _CreateRobot.DigitalOutputLSD0 = _digitalSP;
                        else if (_sensorNumber == 1) _CreateRobot.DigitalOutputLSD1 = _digitalSP;
                        else _CreateRobot.DigitalOutputLSD2 = _digitalSP;
                    }
                }
            }
            // Called on every activate.
            setDebugText(ref _debugText, 0, "");
        }
        #endregion

        #region CleanUp
        /// <summary>
        /// Writes nothing, so the LSD output keeps whatever activate last set.
        /// </summary>
        public override void cleanUp()
        {
        }
        #endregion

        /// <summary>
        /// The sensor number chooses which LSD output is driven. The scan period only grows.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

    /// <summary>
    /// Drives the robot's PlayLED or AdvanceLED from a setpoint on input 1, with a stop flag on
    /// input 0 that turns it off.
    /// </summary>
    public class CreateLED : SlotModule
    {
        /// <summary>
        /// Latched stop flag. It keeps its value when input 0 gives nothing.
        /// </summary>
        bool _eStop;
        double _previousScanTime;
        int _sensorNumber;
        /// <summary>
        /// Last LED setpoint from input 1. It starts as false.
        /// </summary>
        private bool _ledSP;
        private Create _CreateRobot;

        private string _debugText;
        private double _scanRate = 0.1;
        private Object data;

        /// <summary>
        /// Inputs are 0 for the stop flag and 1 for the setpoint. One output is created.
        /// </summary>
        public CreateLED(Create robot)
        {
            _previousScanTime = DateTime.Now.Ticks * 1e-7;
            _type = "LED";
            //The robot creates the sensor therefore it must pass itself as an arguemnt
            _CreateRobot = robot;
            _scanRate = _CreateRobot.ScanRate;

            addInput();
            addInput();

            addOutput();
        }
        #region Action
        /// <summary>
        /// Updates the selected LED once per scan period from the stop flag and the setpoint.
        /// </summary>
        public override void activate()
        {
            //DETERMINE IF IT IS TIME TO RUN
            if ((Math.Abs(_previousScanTime - DateTime.Now.Ticks * 1e-7)) >= _scanRate)
            {
                //as long as there is an input
                //----INPUT----
                _previousScanTime = DateTime.Now.Ticks * 1e-7;

                // The stop flag is read first so it can override the setpoint in the same scan.
                if (_input[0] != null)
                {
                    //lock input threads
                    lock (_input[0].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(0, false);
                        // Non-null values replace _eStop. Null keeps the previous state.
                        if (data != null)
                        {
                            //save the input data
                            _eStop = ((CVar)data).ToBool();
                        }
                    }
                }

                // A missing setpoint input keeps the last _ledSP.
                if (_input[1] != null)
                {
                    //lock input threads
                    lock (_input[1].Lock)
                    {
                        //read new input;
                        data = readInputNoLock(1);
                        // The setpoint comes from the CVar's boolean value.
                        if (data != null)
                        {
                            //save the input data
                            _ledSP = ((CVar)data).ToBool();
                        }
                    }
                }

                {
                    // Only sensor numbers 0 (PlayLED) and 1 (AdvanceLED) write anything. Any other
                    // number leaves both LEDs untouched.
                    if (_eStop)
                    {
                        //stop the robot
                        if (_sensorNumber == 0) _CreateRobot.PlayLED = false;
                        else if (_sensorNumber == 1) _CreateRobot.AdvanceLED = false;
                    }
                    else
                    {
                        //input
                        if (_sensorNumber == 0) _CreateRobot.PlayLED = _ledSP;
                        else if (_sensorNumber == 1) _CreateRobot.AdvanceLED = _ledSP;
                    }
                }
            }
            // Called on every activate.
            setDebugText(ref _debugText, 0, "");
        }
        #endregion

        #region CleanUp
        public override void cleanUp()
        {
            // Turns the selected LED off regardless of the setpoint. With a sensor number other
            // than 0 or 1, nothing is written.
            if (_sensorNumber == 0) _CreateRobot.PlayLED = false;
            else if (_sensorNumber == 1) _CreateRobot.AdvanceLED = false;
        }
        #endregion

        /// <summary>
        /// The sensor number chosen here selects the LED. The scan period can only grow.
        /// </summary>
        public void configure(double scanRate, int sensorNumber, int ID)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
            _sensorNumber = sensorNumber;
            _ID = ID;
        }
    }

}
