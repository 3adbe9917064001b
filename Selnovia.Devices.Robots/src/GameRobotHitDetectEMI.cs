using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// EMI hit detection module of a game robot
    /// </summary>
    public class GameRobotHitDetectEMI : GameRobotHitDetection
    {
        /// <summary>
        /// Behaves exactly like GameRobotHitDetection via the base constructor.
        /// </summary>
        public GameRobotHitDetectEMI(GameRobot robot)
            : base(robot)        
        {
        }
    }
}
