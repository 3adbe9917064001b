using System.Xml.Schema;


namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Hit detection module for the laser turret of a game robot
    /// </summary>
    public class GameRobotHitDetectLaserTurret : GameRobotHitDetection
    {
        /// <summary>
        /// Behaves exactly like GameRobotHitDetection; all the work is done by the base
        /// constructor.
        /// </summary>
        public GameRobotHitDetectLaserTurret(GameRobot robot)
            : base(robot)            
        {
        }
    }
}
