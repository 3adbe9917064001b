/*
 * Checks that GameRobot's companion blocks share state with the robot object. The cannon copies a
 * true on its input 1 into robot.Weapons[0], and the position detector publishes the detection
 * pose and flag that the host side set on the robot. Both blocks are activated once, after a sleep
 * past their scan period.
 */
using System.Threading;
using Selnovia;
using Selnovia.Devices.Robots;
using Xunit;

public class GameRobotTests
{
    [Fact]
    public void WeaponInputReachesListAndDetectorPublishesListValue()
    {
        var robot = new GameRobot();
        var cannon = new GameRobotCannons(robot);
        var detector = new GameRobotPositionDetector(robot);
        robot.configure(0.05);
        cannon.configure(0.05, 0, -2);
        detector.configure(0.05, 0, -2);
        var fire = Wire.Feed(cannon, 1);

        fire.writeOutput(0, new CBool(true));
        // The game host's side.
        robot.GetPositionDetection(0).X = 3.0;
        robot.PositionDetectionBool[0].Data = true;

        Thread.Sleep(100); // past the 0.05 s scan period
        cannon.activate();
        detector.activate();

        Assert.True(robot.Weapons[0].Data);
        Assert.Equal(3.0, ((SixDOF)detector.readOutput(0)).X);
        Assert.True(((CVar)detector.readOutput(1)).ToBool());
    }
}
