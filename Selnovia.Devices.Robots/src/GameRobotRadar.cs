
namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Radar is an opponent detector with no behaviour of its own.
    /// </summary>
    public class GameRobotRadar : GameRobotOpponentDetector
    {
        public GameRobotRadar(GameRobot robot) :
            base(robot)
        {

        }
    }
}
