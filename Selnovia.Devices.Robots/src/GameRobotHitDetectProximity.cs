using System.Xml.Schema;


namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Proximity hit detection module of a game robot
    /// </summary>
    public class GameRobotHitDetectProximity : GameRobotHitDetection
    {
        /// <summary>
        /// Behaves exactly like GameRobotHitDetection; all the work is done by the base
        /// constructor.
        /// </summary>
        public GameRobotHitDetectProximity(GameRobot robot)
            : base(robot)            
        {
        }
    }
}
