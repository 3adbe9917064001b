using System.Xml.Schema;


namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Hit detection module for the cannon of a game robot
    /// </summary>
    public class GameRobotHitDetectCannon : GameRobotHitDetection
    {
        /// <summary>
        /// Behaves exactly like GameRobotHitDetection; all the work is done by the base
        /// constructor.
        /// </summary>
        public GameRobotHitDetectCannon(GameRobot robot)
            : base(robot)            
        {
        }
    }
}
