
/*
 * Protection module type that adds nothing to its base behaviour.
 */
namespace Selnovia.Devices.Robots
{
    public class GameRobotHackShield : GameRobotProtection
    {
        public GameRobotHackShield(GameRobot robot) :
            base(robot)
        {
        }
    }
}
