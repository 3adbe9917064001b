/*
 * Status sensor identical to GameRobotStatusSensor, keeping its "StatusSensor" type and own
 * StatusSensors entry.
 */
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    public class GameRobotHullStatus : GameRobotStatusSensor
    {

        public GameRobotHullStatus(GameRobot robot)
            : base(robot)
        {
        }
    }
}
