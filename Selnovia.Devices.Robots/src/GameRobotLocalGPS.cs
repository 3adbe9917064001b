/*
 * GPS module that differs from GameRobotGPS only in its "LocalGPSSensor" type string.
 */
using System.Xml.Schema;

namespace Selnovia.Devices.Robots
{
    public class GameRobotLocalGPS : GameRobotGPS
    {
        public GameRobotLocalGPS(GameRobot robot)
            : base(robot)
        {
            _type = "LocalGPSSensor";
        }
    }
}
