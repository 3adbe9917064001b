using Selnovia;
using Xunit;

public class CoreTests
{
    [Fact]
    public void ConnectedOutputCarriesWrittenValueToInput()
    {
        var source = new Interface();
        source.configure(1);
        var sink = new Interface();
        sink.configure(1);
        ((SlotModule)sink).connectInput(0, (SlotModule)source, 0);

        source.writeOutput(0, new CDouble(4.5));
        sink.activate();

        Assert.Equal(4.5, ((CVar)sink.readOutput(0)).ToDouble());
    }

    [Fact]
    public void NewDataReadReturnsNothingUntilTheSourceWritesAgain()
    {
        var source = new Interface();
        source.configure(1);
        var sink = new Interface();
        sink.configure(1);
        sink.connectInput(0, source, 0);

        source.writeOutput(0, new CInt(1));
        Assert.NotNull(sink.readInput(0, true));
        Assert.Null(sink.readInput(0, true));
        Assert.NotNull(sink.readInput(0, false));

        source.writeOutput(0, new CInt(2));
        Assert.Equal(2, ((CVar)sink.readInput(0, true)).ToInt());
    }
}
