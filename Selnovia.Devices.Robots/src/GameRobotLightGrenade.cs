
namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Weapon module type that adds nothing to its base behaviour.
    /// </summary>
    public class GameRobotLightGrenade : GameRobotWeapon
    {
        public GameRobotLightGrenade(GameRobot robot) :
            base(robot)
        {
        }
    }
}
