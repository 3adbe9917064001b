/*
 * Tests a TrackBot driver against a simulated serial device on a temporary port. The first test
 * wires inputs, actuators and sensors to the bot and runs three scans. It then checks decoded
 * sensor flags, the track speeds, beeper, LEDs and log, and that cleanUp zeroes tracks and LEDs.
 * The theory checks the track speeds that each setDriveSpeed call produces.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Selnovia;
using Selnovia.Devices.Robots;
using Stubs;
using Xunit;

public class TrackBotTests
{
    [Fact]
    public void ScansDecodeSensorRepliesOntoModulesAndSendTracksBeeperAndLed()
    {
        using (var device = new TrackBotDevice())
        {
            // These are the three readings set true, so the sensor assertions below can only pass
            // if the bot reads the matching indices.
            device.IR[1] = device.IR[5] = device.Cliff[2] = true;
            var log = new ConcurrentQueue<string>();
            device.Logged += log.Enqueue;
            device.Start();
            var bot = new TrackBot();
            bot.configure(device.Path, 9600, 0.1);
            var front = new TrackBotIRSensor(bot);
            var side = new TrackBotIRSensor(bot);
            var cliff = new TrackBotCliffSensor(bot);
            var motion = new TrackBotMotionSystem2D(bot);
            var beeper = new TrackBotBeeper(bot);
            var led = new TrackBotNavigationLED(bot);
            // The second argument picks the reading, matching the flags set above: IR 1 for front,
            // IR 5 for side, cliff 2.
            front.configure(0.1, 1, 30, -2);
            side.configure(0.1, 5, 10, -2);
            cliff.configure(0.1, 2, 2, -2);
            led.configure(0.1, 3, -2);
            // Three outputs feed motion, beeper and LED, in that order.
            var inputs = new Interface();
            inputs.configure(3);
            motion.connectInput(1, inputs, 0);
            beeper.connectInput(1, inputs, 1);
            led.connectInput(1, inputs, 2);
            inputs.writeOutput(0, new SixDOF { X = 0.5 });
            inputs.writeOutput(1, new CBool(true));
            inputs.writeOutput(2, new CInt(1));

            // The replies to one scan's polls are parsed on the next scan.
            for (int scan = 0; scan < 3; scan++)
            {
                // Waits a little over the 0.1 passed to each configure call before each scan.
                Thread.Sleep(110);
                foreach (var m in new SlotModule[] { motion, beeper, led }) m.activate();
                bot.activate();
                foreach (var m in new SlotModule[] { front, side, cliff }) m.activate();
            }
            // Gives the device time to handle the last scan's writes before its state is read.
            Thread.Sleep(50);

            Assert.True(((CVar)front.readOutput(1)).ToBool());
            Assert.True(((CVar)side.readOutput(1)).ToBool());
            Assert.True(((CVar)cliff.readOutput(0)).ToBool());
            Assert.Equal(new[] { 5, 5 }, new[] { device.Port, device.Starboard });
            Assert.Equal("9000", device.Beeper);
            Assert.Equal(new[] { 0, 0, 0, 1 }, device.Leds);
            Assert.Contains("!PPR2  front IR range 2", log);

            bot.cleanUp();
            Thread.Sleep(50);
            // Two track values plus four LEDs make six zeros.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { device.Port, device.Starboard }.Concat(device.Leds));
        }
    }

    [Theory]
    [InlineData(0.5, 0.0, 5, 5)]     // drive: both tracks
    [InlineData(0.0, 0.3, -5, 5)]    // turn in place: tracks opposed
    [InlineData(0.5, 0.3, 0, 10)]    // drive while turning: the port track slower
    public void DriveTurnAndDriveWhileTurningSetTheTracks(double speed, double turn, int port, int starboard)
    {
        using (var device = new TrackBotDevice())
        {
            device.Start();
            var bot = new TrackBot();
            bot.configure(device.Path, 9600, 0.1);
            bot.setDriveSpeed(speed, turn);
            // Lets the device apply the command before its tracks are read.
            Thread.Sleep(50);
            Assert.Equal(new[] { port, starboard }, new[] { device.Port, device.Starboard });
            bot.cleanUp();
        }
    }
}
