/*
 * Checks the two steering parsers, which turn an obstacle input into a pair of drive values on
 * outputs 0 and 1. Drive activates once and reads both outputs as doubles.
 */
using Selnovia;
using Xunit;

public class ParsersTests
{
    static double[] Drive(SlotModule m)
    {
        m.activate();
        return new[] { ((CVar)m.readOutput(0)).ToDouble(), ((CVar)m.readOutput(1)).ToDouble() };
    }

    [Fact]
    public void IRWallTurnsFromAPortObstacleAndDrivesAheadWhenClear()
    {
        var wall = new IRWall();
        var source = Wire.Feed(wall, 0); // FWDPort

        source.writeOutput(0, new CBool(true));
        // A port-side obstacle gives 0 on output 0 and −0.6 on output 1; clearing it gives 0.2 and
        // 0.
        Assert.Equal(new[] { 0, -0.6 }, Drive(wall));
        source.writeOutput(0, new CBool(false));
        Assert.Equal(new[] { 0.2, 0 }, Drive(wall));
    }

    [Fact]
    public void LaserParserTurnsOnANearBeamAndDrivesAheadOnAClearScan()
    {
        var parser = new LaserParser();
        var source = Wire.Feed(parser, 0);
        var scan = new RangeData(1.0, 180);
        for (int i = 0; i < scan.NumberScans; i++)
            scan.ScanData[i] = 1;
        source.writeOutput(0, scan);

        Assert.Equal(new[] { 0.2, 0 }, Drive(parser));
        // The RangeData already written is changed in place, with no new write, and the parser
        // still sees beam 90 at 0.3 and answers 0 and −0.2.
        scan.ScanData[90] = 0.3f;
        Assert.Equal(new[] { 0, -0.2 }, Drive(parser));
    }
}
