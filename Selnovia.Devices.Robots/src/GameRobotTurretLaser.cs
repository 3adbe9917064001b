
namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Weapon module type that adds nothing to its base behaviour.
    /// </summary>
    public class GameRobotTurretLaser : GameRobotWeapon
    {
        public GameRobotTurretLaser(GameRobot robot) :
            base(robot)
        {
        }
    }
}
