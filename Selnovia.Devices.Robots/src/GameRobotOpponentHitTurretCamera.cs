/*
 * Opponent hit module identical to GameRobotOpponentHit, registering its own OpponentHit entry and
 * keeping type "OpponentHit".
 */
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    public class GameRobotOpponentHitTurretCamera : GameRobotOpponentHit
    {
        public GameRobotOpponentHitTurretCamera(GameRobot robot)
            : base(robot)
        {
        }
    }
}
