/*
 * Holds a game robot's shared data as one list per kind of signal, where each element is one
 * sensor or channel, along with a scan rate, a name and a lock object. Modules built on a robot,
 * such as GameRobotBumperSensor, GameRobotGPS or GameRobotTeleOpInput, append one element to their
 * list in their constructor. On each scan they read the element at their configured index, and the
 * Get and Set helpers index those same lists. Lists start empty, so an index is valid only once
 * that many elements have been added. ScanRate should be set before those modules are built,
 * because each copies it once.
 */
using System.Collections.Generic;
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Executable class which authors a game robot 
    /// </summary>
    public class GameRobot : Robot
    {


        /// <summary>
        /// Created in the constructor and exposed through Lock. GameRobot itself never locks on it,
        /// so any locking around the lists is up to callers.
        /// </summary>
        private object _thisLock;

        /// <summary>
        /// Scan period in seconds, since the modules compare it against DateTime ticks times 1e-7,
        /// so 0.05 means a refresh at most every 50 ms. Each module copies this value in its own
        /// constructor, so later changes do not reach modules already built.
        /// </summary>
        private double _scanRate = 0.05;
        private string _name = "NewRobot";

        /// <summary>
        /// Constructor for a basic Game Robot object
        /// </summary>
        public GameRobot()
        {
            _thisLock = new object();
        }

        /// <summary>
        /// Empty override, because the robot holds nothing to release beyond its managed lists.
        /// </summary>
        public override void cleanUp()
        {
        }

        /// <summary>
        /// Only raises the scan rate. With the default 0.05, configure(0.02) changes nothing and
        /// configure(0.2) sets 0.2. The ScanRate setter has no such floor.
        /// </summary>
        public void configure(double scanRate)
        {
            if (scanRate >= _scanRate)
            {
                _scanRate = scanRate;
            }
        }

        public double ScanRate
        {
            get { return _scanRate; }
            set { _scanRate = value; }
        }

        /// <summary>
        /// The setter swaps the object. Anything that fetched Lock earlier still holds the previous
        /// one, so two holders may end up locking on different objects.
        /// </summary>
        public object Lock
        {
            get { return _thisLock; }
            set { _thisLock = value; }
        }

        #region Motion System 2D


        private List<SixDOF> _motionSystem2D = new List<SixDOF>(); //!< List containing all the motion system to robot properties

        /// <summary>
        /// Allows the user to see the _motionSystem2D variable
        /// </summary>
        public List<SixDOF> MotionSystem2D
        {
            get { return _motionSystem2D; }
            // Replacing a whole list drops every element that modules appended earlier. Modules
            // look up their index on every scan, so a shorter replacement makes their reads throw
            // ArgumentOutOfRangeException. The same holds for every list setter below.
            set { _motionSystem2D = value; }
        }

        /// <summary>
        /// Valid indices for the Get and Set helpers run from 0 to this count minus one.
        /// </summary>
        public int MotionSystem2DCount()
        {
            return _motionSystem2D.Count;
        }

        public SixDOF GetMotionSystem2D(int element)
        {
            // No bounds check is done here, so a negative element or one not below
            // MotionSystem2DCount() throws ArgumentOutOfRangeException from the list indexer.
            return _motionSystem2D[element];
        }

        public void SetMotionSystem2D(int element, SixDOF motion2D)
        {
            // Replaces the element instead of writing into it, so code holding the old SixDOF no
            // longer sees updates. The index must already exist, because Set never grows the list.
            _motionSystem2D[element] = motion2D;
        }
        #endregion

        #region Robot Position 2D

        private List<SixDOF> _robotPosition2D = new List<SixDOF>(); //!< List containing all the robots's position system to robot properties

        /// <summary>
        /// Allows the user to see the _robotPosition2D variable
        /// </summary>
        public List<SixDOF> RobotPosition2D
        {
            get { return _robotPosition2D; }
            set { _robotPosition2D = value; }
        }

        public int RobotPosition2DCount()
        {
            return _robotPosition2D.Count;
        }

        public SixDOF GetRobotPosition2D(int element)
        {
            return _robotPosition2D[element];
        }

        public void SetRobotPosition2D(int element, SixDOF position2D)
        {
            _robotPosition2D[element] = position2D;
        }
        #endregion

        #region Bumper Sensors

        /// <summary>
        /// GameRobotBumperSensor appends one false entry per instance and reads its entry's Data on
        /// every scan. Writing Bumper[i].Data or calling SetBumper(i, ...) is therefore how a
        /// contact reaches that sensor's first output.
        /// </summary>
        private List<CBool> _bumper = new List<CBool>(); //!< Data Structure containing all the bumper data

        /// <summary>
        /// Allows the user to see the _bumper variable
        /// </summary>
        public List<CBool> Bumper
        {
            get { return _bumper; }
            set { _bumper = value; }
        }

        public int BumperCount()
        {
            return _bumper.Count;
        }
        public CBool GetBumper(int element)
        {
            return _bumper[element];
        }
        public void SetBumper(int element, CBool bumper)
        {
            _bumper[element] = bumper;
        }
        #endregion

        #region Tele Op

        /// <summary>
        /// Each GameRobotTeleOpInput appends a CIntArray(14). Indices 0–3 are stick axes expected
        /// in [-100, 100], and 4–13 are ten buttons where any nonzero value reads as pressed.
        /// </summary>
        private List<CIntArray> _teleOp = new List<CIntArray>(); //!< Data structure containing all of the teleop data in hardware format

        public List<CIntArray> TeleOp
        {
            get { return _teleOp; }
            set { _teleOp = value; }
        }

        public int TeleOpCount()
        {
            return _teleOp.Count;
        }

        public CIntArray GetTeleOp(int element)
        {
            return _teleOp[element];
        }

        public void SetTeleOp(int element, CIntArray teleOp)
        {
            _teleOp[element] = teleOp;
        }

        #endregion

        #region Weapons Fire

        private List<CBool> _weapons = new List<CBool>(); //!< Data structure containing the fire state of the weapons

        public List<CBool> Weapons
        {
            get { return _weapons; }
            set { _weapons = value; }
        }

        public int WeaponsCount()
        {
            return _weapons.Count;
        }

        public CBool GetWeapons(int element)
        {
            return _weapons[element];
        }

        public void SetWeapons(int element, CBool weapon)
        {
            _weapons[element] = weapon;
        }

        #endregion

        #region Weapons Control

        private List<CDouble> _weaponControl = new List<CDouble>(); //!< Data structure containing the requested orientation of the hard points

        public List<CDouble> WeaponControl
        {
            get { return _weaponControl; }
            set { _weaponControl = value; }
        }

        public int WeaponControlCount()
        {
            return _weaponControl.Count;
        }

        public CDouble GetWeaponControl(int element)
        {
            return _weaponControl[element];
        }

        public void SetWeaponControl(int element, CDouble weaponControl)
        {
            _weaponControl[element] = weaponControl;
        }

        #endregion

        #region Weapons Control Feedback

        /// <summary>
        /// GameRobotEnemyDetectTurret appends one 0 per instance and treats this value as a
        /// detection level. Above 0 sets its coarse output and above 1 its fine output, so 1 gives
        /// coarse only and 2 gives both.
        /// </summary>
        private List<CInt> _weaponFeedback = new List<CInt>(); //!< Data structure containing the 'known' orientation of hard points

        public List<CInt> WeaponFeedback
        {
            get { return _weaponFeedback; }
            set { _weaponFeedback = value; }
        }

        public int WeaponFeedbackCount()
        {
            return _weaponFeedback.Count;
        }

        public CInt GetWeaponFeedback(int element)
        {
            return _weaponFeedback[element];
        }

        public void SetWeaponFeedback(int element, CInt weaponFeedback)
        {
            _weaponFeedback[element] = weaponFeedback;
        }

        #endregion

        #region Protection

        private List<CBool> _protection = new List<CBool>(); //!< Data structure containing the fire state of the protection system

        public List<CBool> Protection
        {
            get { return _protection; }
            set { _protection = value; }
        }

        public int ProtectionCount()
        {
            return _protection.Count;
        }

        public CBool GetProtection(int element)
        {
            return _protection[element];
        }

        public void SetProtection(int element, CBool protection)
        {
            _protection[element] = protection;
        }

        #endregion

        #region GPS sensor

        /// <summary>
        /// GameRobotGPS, and GameRobotLocalGPS through it, each append one SixDOF and copy all six
        /// fields from their entry into their own SixDOF on every scan.
        /// </summary>
        private List<SixDOF> _gpsSensor = new List<SixDOF>(); //<! Data structure of a GPS sensor indicating this robot's position

        public List<SixDOF> GPSSensor
        {
            get { return _gpsSensor; }
            set { _gpsSensor = value; }
        }

        public int GPSSensorCount()
        {
            return _gpsSensor.Count;
        }

        public SixDOF GetGPSSensor(int element)
        {
            return _gpsSensor[element];
        }

        public void SetGPSSensor(int element, SixDOF gps)
        {
            _gpsSensor[element] = gps;
        }

        #endregion 

        #region Opponent Hit

        /// <summary>
        /// Filled by GameRobotOpponentHit and its two camera subclasses, one false entry per
        /// instance.
        /// </summary>
        private List<CBool> _opponentHit = new List<CBool>(); //!< Data structure containing the hit status of the protection system

        public List<CBool> OpponentHit
        {
            get { return _opponentHit; }
            set { _opponentHit = value; }
        }

        public int OpponentHitCount()
        {
            return _opponentHit.Count;
        }

        public CBool GetOpponentHit(int element)
        {
            return _opponentHit[element];
        }

        public void SetOpponentHit(int element, CBool hitDetect)
        {
            _opponentHit[element] = hitDetect;
        }

        #endregion 

        #region Position Detection

        /// <summary>
        /// GameRobotPositionDetector and its subclasses append to this list and to
        /// PositionDetectionBool together, so index i in both belongs to the same detector. Adding
        /// to only one list breaks that pairing.
        /// </summary>
        private List<SixDOF> _positionDetection = new List<SixDOF>(); //!< Data Structure containing the position sensor data

        public List<SixDOF> PositionDetection
        {
            get { return _positionDetection; }
            set { _positionDetection = value; }
        }

        public int PositionDetectionCount()
        {
            return _positionDetection.Count;
        }

        public SixDOF GetPositionDetection(int element)
        {
            return _positionDetection[element];
        }

        public void SetPositionDetection(int element, SixDOF posDetect)
        {
            _positionDetection[element] = posDetect;
        }

        #endregion

        #region Position Detection

        /// <summary>
        /// Paired by index with PositionDetection, and a detector publishes both entries for that
        /// index in the same scan.
        /// </summary>
        private List<CBool> _positionDetectionBool = new List<CBool>(); //!< Data Structure containing the position sensor data

        public List<CBool> PositionDetectionBool
        {
            get { return _positionDetectionBool; }
            set { _positionDetectionBool = value; }
        }

        public int PositionDetectionBoolCount()
        {
            return _positionDetectionBool.Count;
        }

        public CBool GetPositionDetectionBool(int element)
        {
            return _positionDetectionBool[element];
        }

        public void SetPositionDetectionBool(int element, CBool posDetect)
        {
            _positionDetectionBool[element] = posDetect;
        }

        #endregion

        #region Status Sensors

        /// <summary>
        /// Holds one CDouble per GameRobotStatusSensor, including GameRobotEnergyStatus and
        /// GameRobotHullStatus, each starting at 0.
        /// </summary>
        private List<CDouble> _statusSensors = new List<CDouble>(); //!< Data structure containing the robot's status sensors

        public List<CDouble> StatusSensors
        {
            get { return _statusSensors; }
            set { _statusSensors = value; }
        }

        public int StatusSensorsCount()
        {
            return _statusSensors.Count;
        }

        public CDouble GetStatusSensors(int element)
        {
            return _statusSensors[element];
        }

        public void SetStatusSensors(int element, CDouble status)
        {
            _statusSensors[element] = status;
        }

        #endregion

        #region Obstacle Detection

        /// <summary>
        /// Each element is a whole array for one detector, so a single index covers several
        /// readings.
        /// </summary>
        private List<CFloatArray> _obstacleDetectors = new List<CFloatArray>(); //!< Data structure containing the obstacle detection sensors

        public List<CFloatArray> ObstacleDetectors
        {
            get { return _obstacleDetectors; }
            set { _obstacleDetectors = value; }
        }

        public int ObstacleDetectorsCount()
        {
            return _obstacleDetectors.Count;
        }

        public CFloatArray GetObstacleDetectors(int element)
        {
            return _obstacleDetectors[element];
        }

        public void SetObstacleDetectors(int element, CFloatArray obsDetect)
        {
            _obstacleDetectors[element] = obsDetect;
        }

        #endregion

        #region Opponent Detectors

        /// <summary>
        /// Each element is a SixDOFArray, giving several poses under a single index.
        /// </summary>
        private List<SixDOFArray> _opponentDetectors = new List<SixDOFArray>(); //!< Data structure containing the enemy detection sensors

        public List<SixDOFArray> OpponentDetectors
        {
            get { return _opponentDetectors; }
            set { _opponentDetectors = value; }
        }

        public int OpponentDetectorsCount()
        {
            return _opponentDetectors.Count;
        }

        public SixDOFArray GetOpponentDetectors(int element)
        {
            return _opponentDetectors[element];
        }

        public void SetOpponentDetectors(int element, SixDOFArray obsDetect)
        {
            _opponentDetectors[element] = obsDetect;
        }

        #endregion

        #region Hit Detection

        private List<CFloatArray> _hitDetection = new List<CFloatArray>(); //!< Data Structure containing the general hit detection data

        public List<CFloatArray> HitDetection
        {
            get { return _hitDetection; }
            set { _hitDetection = value; }
        }

        public int HitDetectionCount()
        {
            return _hitDetection.Count;
        }

        public CFloatArray GetHitDetection(int element)
        {
            return _hitDetection[element];
        }
        public void SetHitDetection(int element, CFloatArray hitDetect)
        {
            _hitDetection[element] = hitDetect;
        }
        #endregion


        #region Name

        /// <summary>
        /// Defaults to "NewRobot", and the setter accepts any value without checks.
        /// </summary>
        public override string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion
    }
}
