using System.Xml.Schema;
using Selnovia.Core;

namespace Selnovia.Devices.Robots
{
    /// <summary>
    /// Same behaviour as GameRobotStatusSensor, with its own StatusSensors slot.
    /// </summary>
    public class GameRobotEnergyStatus : GameRobotStatusSensor
    {

        public GameRobotEnergyStatus(GameRobot robot)
            : base(robot)
        {
        }
    }
}
