
/*
 * Weapon module type that adds nothing to its base behaviour.
 */
namespace Selnovia.Devices.Robots
{
    public class GameRobotEnergyWeapon : GameRobotWeapon
    {
        public GameRobotEnergyWeapon(GameRobot robot) :
            base(robot)
        {
        }
    }
}
