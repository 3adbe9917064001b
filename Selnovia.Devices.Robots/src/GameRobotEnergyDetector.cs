/*
 * Position detector that differs from GameRobotPositionDetector only in its "EnergyDetector" type
 * string.
 */
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    public class GameRobotEnergyDetector : GameRobotPositionDetector    
    {
        public GameRobotEnergyDetector(GameRobot robot)
            : base(robot)
        {
            _type = "EnergyDetector";
        }
    }
}
