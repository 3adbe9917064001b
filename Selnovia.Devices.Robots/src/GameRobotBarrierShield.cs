
/*
 * Protection module type that adds nothing to its base behaviour.
 */
namespace Selnovia.Devices.Robots
{
    public class GameRobotBarrierShield : GameRobotProtection
    {
        public GameRobotBarrierShield(GameRobot robot) :
            base(robot)
        {
        }
    }
}
