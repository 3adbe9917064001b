
namespace Selnovia.Devices.Robots
{
    public class GameRobotLaserScanner : GameRobotObstacleDetector
    {
        /// <summary>
        /// Obstacle detector type with no behaviour of its own.
        /// </summary>
        public GameRobotLaserScanner(GameRobot robot) :
            base(robot)
        {

        }
    }
}
