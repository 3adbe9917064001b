
/*
 * Weapon module type that adds nothing to its base behaviour.
 */
namespace Selnovia.Devices.Robots
{
    public class GameRobotEMIPulse : GameRobotWeapon
    {
        public GameRobotEMIPulse(GameRobot robot) :
            base(robot)
        {
        }
    }
}
