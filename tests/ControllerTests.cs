/*
 * Exercises the controller, motion, navigation and localization modules one activation at a time.
 * Each test wires a feeder Interface to chosen inputs through Wire.Feed, writes values on the
 * feeder's outputs, activates the module and checks the movement or pose it publishes, often by
 * the SixDOF text form. The feeder's output order follows the input numbers passed to Wire.Feed,
 * as the trailing comments name them. Several tests leave inputs unwired to show the module still
 * runs, and the emergency-stop tests show a stop value keeping the movement outputs null when no
 * execution input is wired.
 */
using System;
using Selnovia;
using Selnovia.Modules.Controller;
using Selnovia.Modules.MotionController;
using Selnovia.Modules.Navigation;
using Selnovia.Modules.Localization;
using Xunit;

public class ControllerTests
{
    /// <summary>
    /// An all-zero SixDOF shared by the tests, used both as a start pose and as an empty movement;
    /// isEmpty holds for it.
    /// </summary>
    static readonly SixDOF Zero = new SixDOF();

    [Fact]
    public void M5_WallFollowerGoesAlongAWallAndTurnsOffABump()
    {
        var wf = new WallFollowerController();
        var s = Wire.Feed(wf, 2, 3, 4, 5); // wall, left bumper, right bumper, motion clear
        // Wall seen, no bumper pressed and motion clear: the follower drives straight at 0.1.
        s.writeOutput(0, new CBool(true)); s.writeOutput(1, new CBool(false)); s.writeOutput(2, new CBool(false)); s.writeOutput(3, new CBool(true));
        wf.activate();
        Assert.Equal("X: 0.1 Y: 0 Z: 0 R: 0 P: 0 Yw: 0 ", Wire.P(wf, 3).ToString());
        // The wall is lost and the right bumper pressed while the left keeps its earlier false,
        // giving 0.15 forward with a 0.15 turn.
        s.writeOutput(0, new CBool(false)); s.writeOutput(2, new CBool(true)); s.writeOutput(3, new CBool(true));
        wf.activate();
        Assert.Equal("X: 0.15 Y: 0 Z: 0 R: 0 P: 0 Yw: 0.15 ", Wire.P(wf, 3).ToString());
    }

    [Fact]
    public void M5_WallFollowerTakesTheBothBumpersTurnOnlyWithBothPressed()
    {
        var wf = new WallFollowerController();
        var s = Wire.Feed(wf, 2, 3, 4, 5);
        // With only the left bumper pressed the yaw stays 0.
        s.writeOutput(0, new CBool(true)); s.writeOutput(1, new CBool(true)); s.writeOutput(2, new CBool(false)); s.writeOutput(3, new CBool(true));
        wf.activate();
        Assert.Equal(0, Wire.P(wf, 3).Yaw);
        // Only the right bumper and motion clear are written again; the left bumper still holds
        // its earlier true, and together they give the both-bumpers turn of 0.25.
        s.writeOutput(2, new CBool(true)); s.writeOutput(3, new CBool(true));
        wf.activate();
        Assert.Equal(0.25, Wire.P(wf, 3).Yaw);
    }

    [Fact]
    public void M5_TurnOnBumpAndLineTrackerAnswers()
    {
        var tob = new TurnOnBumpController();
        var b = Wire.Feed(tob, 2, 3, 4); // left bumper, right bumper, motion clear
        // A left bump alone gives a -0.3 turn; clearing it gives 0.3 forward with no turn.
        b.writeOutput(0, new CBool(true)); b.writeOutput(1, new CBool(false)); b.writeOutput(2, new CBool(true));
        tob.activate();
        Assert.Equal(-0.3, Wire.P(tob, 3).Yaw);
        b.writeOutput(0, new CBool(false)); b.writeOutput(2, new CBool(true));
        tob.activate();
        Assert.Equal("X: 0.3 Y: 0 Z: 0 R: 0 P: 0 Yw: 0 ", Wire.P(tob, 3).ToString());

        var lt = new LineTrackerController();
        var l = Wire.Feed(lt, 2, 3); // optical sensor, motion clear
        // An optical reading of 100 gives 0.1 forward, while 200 gives a 0.45 turn, compared to
        // six decimal places.
        l.writeOutput(0, new CInt(100)); l.writeOutput(1, new CBool(true));
        lt.activate();
        Assert.Equal(0.1, Wire.P(lt, 2).X);
        l.writeOutput(0, new CInt(200)); l.writeOutput(1, new CBool(true));
        lt.activate();
        Assert.Equal(0.45, Wire.P(lt, 2).Yaw, 6);
    }

    [Fact]
    public void M5_LineTrackerWithoutOpticalInputSweeps()
    {
        var lt = new LineTrackerController();
        // Only motion clear (input 3) is wired; with no optical input the tracker sweeps with the
        // same 0.45 turn.
        Wire.Feed(lt, 3).writeOutput(0, new CBool(true));
        lt.activate();
        Assert.Equal(0.45, Wire.P(lt, 2).Yaw, 6);
    }

    [Fact]
    public void M5_EmergencyStopHoldsWithoutAnExecutionInput()
    {
        var wf = new WallFollowerController();
        var w = Wire.Feed(wf, 0, 2, 5); // e-stop, wall, motion clear
        var tob = new TurnOnBumpController();
        var b = Wire.Feed(tob, 0, 2, 4); // e-stop, left bumper, motion clear
        var lt = new LineTrackerController();
        var l = Wire.Feed(lt, 0, 2, 3); // e-stop, optical sensor, motion clear
        // Each module gets stop value 1 on its e-stop input and otherwise inputs that would make
        // it move.
        w.writeOutput(0, new CInt(1)); w.writeOutput(1, new CBool(true)); w.writeOutput(2, new CBool(true));
        b.writeOutput(0, new CInt(1)); b.writeOutput(1, new CBool(true)); b.writeOutput(2, new CBool(true));
        l.writeOutput(0, new CInt(1)); l.writeOutput(1, new CInt(100)); l.writeOutput(2, new CBool(true));
        // Each module is activated twice, and all four movement outputs, both of the line
        // tracker's included, must still be null.
        foreach (var m in new SlotModule[] { wf, tob, lt }) { m.activate(); m.activate(); }
        Assert.Equal(new object[] { null, null, null, null }, new[] { wf.readOutput(3), tob.readOutput(3), lt.readOutput(2), lt.readOutput(3) });
        Assert.Equal(1, Wire.D(wf, 0));
        // Stop value 0 and a fresh motion clear let the wall follower, whose wall input still
        // holds true, drive at 0.1 again.
        w.writeOutput(0, new CInt(0)); w.writeOutput(2, new CBool(true));
        wf.activate();
        Assert.Equal(0.1, Wire.P(wf, 3).X);
    }

    [Fact]
    public void M6_MotionControllerVelocityFromAMovement()
    {
        var mc = new SimpleMotionController();
        mc.configure("mc", 0.05, 0.1);
        var s = Wire.Feed(mc, 2, 3); // movement, speed (as SimpleWallFollower wires the wall follower)
        // Movement and speed agree in X but differ in the sign of yaw; the command takes the
        // speed's 0.05 and -0.25, and output 2 reads false because the move is not finished.
        s.writeOutput(0, new SixDOF(0.05, 0, 0, 0, 0, 0.25)); s.writeOutput(1, new SixDOF(0.05, 0, 0, 0, 0, -0.25));
        mc.activate();
        Assert.Equal("X: 0.05 Y: 0 Z: 0 R: 0 P: 0 Yw: -0.25 ", Wire.P(mc, 1).ToString());
        Assert.False(((CVar)mc.readOutput(2)).ToBool());
    }

    [Fact]
    public void M6_ConfiguredSpeedDrivesForwardOnX()
    {
        var mc = new SimpleMotionController();
        // A movement of 1 in X with the configured 0.2 and no speed input wired gives a command of
        // 0.2 in X.
        mc.configure("mc", 0.2, 0.1);
        Wire.Feed(mc, 2).writeOutput(0, new SixDOF(1, 0, 0, 0, 0, 0));
        mc.activate();
        Assert.Equal(0.2, Wire.P(mc, 1).X);
    }

    [Fact]
    public void M6_FeedbackMoveEndsOnItsDistanceAndAnEmptyCommandStartsNothing()
    {
        var mc = new SimpleMotionController();
        var s = Wire.Feed(mc, 2, 3, 6); // movement, speed, feedback
        // Speed 0.5 in Y; the movement asks for a distance of 1 in Y.
        s.writeOutput(1, new SixDOF(0, 0.5, 0, 0, 0, 1));
        // The first step commands the move with feedback 0; the two empty steps report 0.6 each,
        // 1.2 together, beyond the distance 1, and start no new move.
        foreach (var step in new[] { new SixDOF(0, 1, 0, 0, 0, 0), Zero, Zero })
        {
            s.writeOutput(0, step); s.writeOutput(2, new SixDOF(0, step.isEmpty() ? 0.6 : 0, 0, 0, 0, 0));
            mc.activate();
            if (!step.isEmpty()) Assert.Equal("X: 0 Y: 0.5 Z: 0 R: 0 P: 0 Yw: 0 ", Wire.P(mc, 1).ToString());
        }
        // After the last step the command is empty and output 2, finished, is true.
        Assert.True(Wire.P(mc, 1).isEmpty());
        Assert.True(((CVar)mc.readOutput(2)).ToBool());
    }

    [Fact]
    public void M6_ASetPointTooSlowToMovePublishesTheStop()
    {
        var mc = new SimpleMotionController();
        var s = Wire.Feed(mc, 2, 3); // movement, speed
        // Reading this Interface's input with true returns a command only when output 1 was
        // written since the last read.
        var drive = new Interface(); drive.configure(1);
        drive.connectInput(0, mc, 1); // a motion system that takes each new command
        // Speed 0.2 gives a 0.2 command; with zero speed the controller still writes a command, an
        // empty one rather than nothing, and reports finished.
        s.writeOutput(0, new SixDOF(1, 0, 0, 0, 0, 0)); s.writeOutput(1, new SixDOF(0.2, 0, 0, 0, 0, 0));
        mc.activate();
        Assert.Equal(0.2, ((SixDOF)drive.readInput(0, true)).X);
        s.writeOutput(0, new SixDOF(1, 0, 0, 0, 0, 0)); s.writeOutput(1, Zero);
        mc.activate();
        var command = (SixDOF)drive.readInput(0, true);
        Assert.NotNull(command);
        Assert.True(command.isEmpty());
        Assert.True(((CVar)mc.readOutput(2)).ToBool());
    }

    [Fact]
    public void M6_FeedbackMoveAlongXEndsOnItsDistance()
    {
        var mc = new SimpleMotionController();
        var s = Wire.Feed(mc, 2, 3, 6); // movement, speed, feedback
        s.writeOutput(1, new SixDOF(0.5, 0, 0, 0, 0, 1));
        // As in the Y case: feedback 0, then 0.6 twice against a distance of 1, ending with an
        // empty command and finished true.
        foreach (var step in new[] { new SixDOF(1, 0, 0, 0, 0, 0), Zero, Zero })
        {
            s.writeOutput(0, step); s.writeOutput(2, new SixDOF(step.isEmpty() ? 0.6 : 0, 0, 0, 0, 0, 0));
            mc.activate();
        }
        Assert.True(Wire.P(mc, 1).isEmpty());
        Assert.True(((CVar)mc.readOutput(2)).ToBool());
    }

    /// <summary>
    /// Builds a TurnTowards with the target detected at (5, 5) from a zero pose, and connects a
    /// debug Interface to its text output 1.
    /// </summary>
    static SlotModule TurnTowardsTarget(out Interface debug)
    {
        var tt = new TurnTowards();
        var s = Wire.Feed(tt, 0, 1, 2); // detected, target, current pose
        s.writeOutput(0, new CBool(true)); s.writeOutput(1, new SixDOF(5, 5, 0, 0, 0, 0)); s.writeOutput(2, Zero);
        debug = new Interface(); debug.configure(1);
        debug.connectInput(0, tt, 1);
        return tt;
    }

    [Fact]
    public void M6_TurnTowardsTurnsAndDrivesToATarget()
    {
        Interface debug;
        var tt = TurnTowardsTarget(out debug);
        tt.activate();
        // The heading atan2(5, 5) = 0.785 is positive, and the answer is 0.2 forward with a -0.15
        // turn.
        Assert.Equal("X: 0.2 Y: 0 Z: 0 R: 0 P: 0 Yw: -0.15 ", Wire.P(tt, 0).ToString());
    }

    [Fact]
    public void M6_TurnTowardsDebugTextIsPerCycleAndShowsTheHeading()
    {
        Interface debug;
        var tt = TurnTowardsTarget(out debug);
        tt.activate();
        var first = (string)tt.readOutput(1);
        // A second activation gives the same text, so the debug output is rebuilt each cycle
        // instead of growing.
        tt.activate();
        Assert.Equal(first, (string)tt.readOutput(1));
        Assert.Contains("Heading to enemy is 0.785", first);
    }

    [Fact]
    public void M6_TurnTowardsStopsWhenTheTargetIsLost()
    {
        var tt = new TurnTowards();
        var s = Wire.Feed(tt, 0, 1, 2);
        // Target (5, 1) lies at about 0.197 and gives the same 0.2 and -0.15; clearing detected
        // then empties the command.
        s.writeOutput(0, new CBool(true)); s.writeOutput(1, new SixDOF(5, 1, 0, 0, 0, 0)); s.writeOutput(2, Zero);
        tt.activate();
        Assert.Equal("X: 0.2 Y: 0 Z: 0 R: 0 P: 0 Yw: -0.15 ", Wire.P(tt, 0).ToString());
        s.writeOutput(0, new CBool(false));
        tt.activate();
        Assert.True(Wire.P(tt, 0).isEmpty());
    }

    [Fact]
    public void M6_TurnTowardsTakesATargetBehindAsBehind()
    {
        var tt = new TurnTowards();
        var s = Wire.Feed(tt, 0, 1, 2);
        // From yaw 0.5 a target at (-5, 1) lies at about 2.94, to the same side as a heading above the yaw.
        s.writeOutput(0, new CBool(true)); s.writeOutput(1, new SixDOF(-5, 1, 0, 0, 0, 0)); s.writeOutput(2, new SixDOF(0, 0, 0, 0, 0, 0.5));
        tt.activate();
        Assert.Equal(-0.15, Wire.P(tt, 0).Yaw);
    }

    /// <summary>
    /// Wires a SimpleNavigation to the listed inputs; the feeder's last output must go to the
    /// execution input.
    /// </summary>
    static SimpleNavigation Navigation(out Interface s, params int[] inputs)
    {
        var nav = new SimpleNavigation();
        s = Wire.Feed(nav, inputs);
        s.writeOutput(inputs.Length - 1, new CInt(0)); // last wired input is execution: start
        return nav;
    }

    [Fact]
    public void M7_NavigationTurnsThenDrivesToATargetPose()
    {
        Interface s;
        var nav = Navigation(out s, 1, 2, 4, 5); // target, current pose, motion clear, execution
        // Target (0, 2) from a zero pose lies at π/2 and a distance of 2.
        s.writeOutput(0, new SixDOF(0, 2, 0, 0, 0, 0)); s.writeOutput(1, Zero); s.writeOutput(2, new CBool(true));
        nav.activate();
        // The first command turns by π/2.
        Assert.Equal(Math.PI / 2, Wire.P(nav, 1).Yaw, 6);
        nav.activate(); // the turn is reported done
        nav.activate();
        // Once the turn is done the command drives 2 in X.
        Assert.Equal(2, Wire.P(nav, 1).X, 6);
        Assert.Equal(0.3, Wire.P(nav, 2).X, 6); // speed 2/5 clamped to the maximum
    }

    [Fact]
    public void M7_NavigationWithoutMotionClearInputStillMoves()
    {
        Interface s;
        var nav = Navigation(out s, 1, 5);
        // Target (2, 0) is straight ahead, so the first activation already drives 2, though no
        // motion clear input is wired.
        s.writeOutput(0, new SixDOF(2, 0, 0, 0, 0, 0));
        nav.activate();
        Assert.Equal(2, Wire.P(nav, 1).X, 6);
    }

    [Fact]
    public void M7_WaypointsAreSentInTurn()
    {
        var wc = new WaypointController(); // execution input unconnected: processing enables itself
        var s = Wire.Feed(wc, 2, 3); // module finished, waypoint
        // Waypoint 1 is written before finished, and with finished true it goes out at once.
        s.writeOutput(1, new SixDOF(1, 0, 0, 0, 0, 0)); s.writeOutput(0, new CBool(true));
        wc.activate();
        Assert.Equal(1, Wire.P(wc, 2).X);
        // Waypoint 2 arrives while finished is not written again, so 1 stays the output.
        s.writeOutput(1, new SixDOF(2, 0, 0, 0, 0, 0));
        wc.activate();
        Assert.Equal(1, Wire.P(wc, 2).X);
        s.writeOutput(0, new CBool(false));
        wc.activate();
        Assert.Equal(1, Wire.P(wc, 2).X);
        // Waypoint 2 was written only once, yet goes out when finished is written true again after
        // false.
        s.writeOutput(0, new CBool(true));
        wc.activate();
        Assert.Equal(2, Wire.P(wc, 2).X);
    }

    [Fact]
    public void M7_WaypointEmergencyStopHoldsWithoutAnExecutionInput()
    {
        var wc = new WaypointController();
        var s = Wire.Feed(wc, 0, 2, 3); // e-stop, module finished, waypoint
        // Stop value 1 holds the waypoint back even though the module reports finished.
        s.writeOutput(0, new CInt(1)); s.writeOutput(2, new SixDOF(1, 0, 0, 0, 0, 0)); s.writeOutput(1, new CBool(true));
        wc.activate();
        Assert.Null(wc.readOutput(2));
        Assert.Equal(1, Wire.D(wc, 0));
    }

    [Fact]
    public void M8_DeadReckoningFromOdometryAndFromAGlobalFix()
    {
        var dr = new DeadReckoning();
        var s = Wire.Feed(dr, 1, 9); // global position, odometry delta
        // Two odometry deltas of 1 in X add up to X = 2.
        s.writeOutput(1, new SixDOF(1, 0, 0, 0, 0, 0));
        dr.activate();
        s.writeOutput(1, new SixDOF(1, 0, 0, 0, 0, 0));
        dr.activate();
        Assert.Equal(2, Wire.P(dr, 0).X, 6);
        // A global fix replaces the sum, giving exactly (5, 5).
        s.writeOutput(0, new SixDOF(5, 5, 0, 0, 0, 0));
        dr.activate();
        Assert.Equal("X: 5 Y: 5 Z: 0 R: 0 P: 0 Yw: 0 ", Wire.P(dr, 0).ToString());
    }

    [Fact]
    public void M8_AStraightStepFollowsTheHeadingInY()
    {
        var dr = new DeadReckoning();
        var s = Wire.Feed(dr, 1, 9);
        // A global fix at (1, 0) with heading π/2, then a straight step of 1: the step goes along
        // Y, so X stays 1 and Y becomes 1.
        s.writeOutput(0, new SixDOF(1, 0, 0, 0, 0, Math.PI / 2));
        dr.activate();
        s.writeOutput(1, new SixDOF(1, 0, 0, 0, 0, 0));
        dr.activate();
        Assert.Equal(1, Wire.P(dr, 0).X, 6);
        Assert.Equal(1, Wire.P(dr, 0).Y, 6);
    }

    [Fact]
    public void M8_GlobalFixWinsOverOdometryInTheSameCycle()
    {
        var dr = new DeadReckoning();
        var s = Wire.Feed(dr, 1, 9);
        // Fix and odometry written for the same activation give (5, 5), not 5.1 in X.
        s.writeOutput(0, new SixDOF(5, 5, 0, 0, 0, 0)); s.writeOutput(1, new SixDOF(0.1, 0, 0, 0, 0, 0));
        dr.activate();
        Assert.Equal("X: 5 Y: 5 Z: 0 R: 0 P: 0 Yw: 0 ", Wire.P(dr, 0).ToString());
    }
}
