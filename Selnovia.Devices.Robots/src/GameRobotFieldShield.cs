
/*
 * Protection module type that adds nothing to its base behaviour.
 */
namespace Selnovia.Devices.Robots
{
    public class GameRobotFieldShield : GameRobotProtection
    {
        public GameRobotFieldShield(GameRobot robot) :
            base(robot)
        {
        }
    }
}
