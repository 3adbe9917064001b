using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Hit detection module for the light grenade of a game robot
    /// </summary>
    public class GameRobotHitDetectLightGrenade : GameRobotHitDetection
    {
        /// <summary>
        /// Behaves exactly like GameRobotHitDetection; all the work is done by the base
        /// constructor.
        /// </summary>
        public GameRobotHitDetectLightGrenade(GameRobot robot)
            : base(robot)            
        {
        }
    }
}
