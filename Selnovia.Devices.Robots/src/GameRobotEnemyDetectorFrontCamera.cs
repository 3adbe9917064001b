/*
 * Position detector that only changes its type string to "EnemyDetectorFrontCamera"; slots and
 * scanning come from GameRobotPositionDetector.
 */
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    public class GameRobotEnemyDetectorFrontCamera : GameRobotPositionDetector
    {
        public GameRobotEnemyDetectorFrontCamera(GameRobot robot)
            : base(robot)
        {
            _type = "EnemyDetectorFrontCamera";
        }
    }
}
