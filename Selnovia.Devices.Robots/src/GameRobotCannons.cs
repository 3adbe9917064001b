
/*
 * Weapon module type that adds nothing to its base behaviour.
 */
namespace Selnovia.Devices.Robots
{
    public class GameRobotCannons : GameRobotWeapon
    {
        public GameRobotCannons(GameRobot robot) :
            base(robot)
        {
        }
    }
}
