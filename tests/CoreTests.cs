/*
 * Covers the core: values written on an Interface's output reach a connected input, and new-data
 * reads report each write once. The typed readInput overloads fill the caller's variables, a
 * native memory-storage struct matches its managed layout, and Image.flip fills an empty
 * destination. SerialPortCoreTests drive Selnovia's own SerialPort against a pty peer to check
 * reads, line settings, large writes and writes from two threads.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Selnovia;
using Selnovia.IO.Ports;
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
        // Activating the sink moves its input onto its own output 0, which reads back as 4.5.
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
        // A true read returns a value once per write, then null; a false read returns the latest
        // value regardless.
        Assert.NotNull(sink.readInput(0, true));
        Assert.Null(sink.readInput(0, true));
        Assert.NotNull(sink.readInput(0, false));

        source.writeOutput(0, new CInt(2));
        Assert.Equal(2, ((CVar)sink.readInput(0, true)).ToInt());
    }

    [Fact]
    public void ObjectReadsHandTheStoredValueToTheCallerAndAnUnconnectedInputHasNoLock()
    {
        var source = new Interface();
        source.configure(3);
        var sink = new Interface();
        sink.configure(4);
        for (int i = 0; i < 3; i++)
            sink.connectInput(i, source, i);
        var poses = new SixDOFArray(2);
        poses[1].X = 2.5;
        source.writeOutput(0, new CDouble(4.5));
        source.writeOutput(1, new CDoubleArray(2));
        source.writeOutput(2, poses);

        CVar value = null;
        CVarArray array = null;
        var got = new SixDOFArray(2);
        // Each overload returns true and fills its argument: the CVar and CVarArray by reference,
        // the SixDOFArray in place, which is why got is created with two entries first.
        Assert.True(sink.readInput(ref value, 0, false));
        Assert.True(sink.readInput(ref array, 1, false));
        Assert.True(sink.readInput(got, 2, false));
        Assert.Equal(4.5, value.ToDouble());
        Assert.Equal(2, array.Size);
        Assert.Equal(2.5, got[1].X);
        // Input 3 was never connected, so it has no lock.
        Assert.Null(sink.getInputLock(3));
    }

    [Fact]
    public void MemStorageStructReadsTheNativeLayout()
    {
        IntPtr storage = CV.cvCreateMemStorage(1024);
        var read = (CvMemStorage)Marshal.PtrToStructure(storage, typeof(CvMemStorage));
        CV.cvReleaseMemStorage(ref storage);
        // The block size given on creation, 1024, is read back through the managed struct.
        Assert.Equal(1024, read.block_size);
    }

    [Fact]
    public void FlipIntoAnEmptyImageFillsItAndLeavesTheSource()
    {
        var src = ImagingTests.Make(3, 2, 1, (x, y) => y * 100);
        var dest = new Image();
        Image.flip(src, dest);
        // Row y = 1, value 100, ends up at (0, 0), so the flip swaps rows, while the source keeps
        // 0 there.
        Assert.Equal(100, ImagingTests.At(dest, 0, 0).val0);
        Assert.Equal(0, ImagingTests.At(src, 0, 0).val0);
    }
}

/// <summary>Selnovia's own serial port on a pty; its writes load the pty, so it runs alone with the serial drivers' tests, which time their reads.</summary>
[Collection("SerialTimeout")]
public class SerialPortCoreTests
{
    /// <summary>
    /// Starts the peer, applies the caller's settings before Open so they take effect on opening,
    /// and opens at 57600 baud.
    /// </summary>
    static SerialPort Open(RoombaTests.Wire peer, Action<SerialPort> set)
    {
        peer.Start();
        var port = new SerialPort { PortName = peer.Path, BaudRate = 57600 };
        set(port);
        port.Open();
        return port;
    }

    [Fact]
    public void ReadTakesNoMoreThanItsBufferAndCopiesOnlyTheBytesRead()
    {
        using (var peer = new RoombaTests.Wire())
        {
            var port = Open(peer, p => p.ReadBufferSize = 4);
            peer.Answer(1, 2, 3, 4, 5, 6);
            // The pause lets all six bytes reach the port before the reads.
            Thread.Sleep(100);
            var first = new byte[6];
            var rest = new byte[6];
            // With a 4-byte buffer the first read returns 4 of the 6 bytes and the second the
            // other 2; bytes past each count stay 0.
            Assert.Equal(4, port.Read(first, 0, 6));
            Assert.Equal(2, port.Read(rest, 0, 6));
            port.Close();
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0, 0 }, first);
            Assert.Equal(new byte[] { 5, 6, 0, 0, 0, 0 }, rest);
        }
    }

    [Fact]
    public void OpenAppliesStopBitsAndHandshake()
    {
        using (var peer = new RoombaTests.Wire())
        {
            var port = Open(peer, p => { p.StopBits = System.IO.Ports.StopBits.Two; p.Handshake = System.IO.Ports.Handshake.RequestToSendXOnXOff; });
            var settings = new Termios.termios();
            // A second descriptor on the pty path reads back the line settings that Open applied.
            int fd = Fcntl.open(peer.Path, (int)(Fcntl.OFlags.O_NONBLOCK | Fcntl.OFlags.O_RDWR));
            Termios.tcgetattr(fd, ref settings);
            Unistd.close(fd);
            port.Close();
            // CSTOPB, CRTSCTS, and IXON | IXOFF (Linux values); a pty keeps these, though it forces 8 bits and no parity.
            Assert.Equal(0x40u, settings.c_cflag & 0x40u);
            Assert.Equal(0x80000000u, settings.c_cflag & 0x80000000u);
            Assert.Equal(0x1400u, settings.c_iflag & 0x1400u);
        }
    }

    [Fact]
    public void WriteLargerThanTheDriversRoomSendsEveryByte()
    {
        using (var peer = new RoombaTests.Wire())
        {
            // 1 << 18 = 262,144 bytes, each the low byte of its index.
            var data = Enumerable.Range(0, 1 << 18).Select(i => (byte)i).ToArray();
            var port = Open(peer, p => p.WriteBufferSize = data.Length);
            port.Write(data, 0, data.Length);
            Assert.Equal(data, peer.WaitFor(data.Length, 250));
            port.Close();
        }
    }

    [Fact]
    public void ThreadedWritesFromTwoThreadsEachSendTheirOwnBytes()
    {
        using (var peer = new RoombaTests.Wire())
        {
            var port = Open(peer, p => { });
            var ones = Enumerable.Repeat((byte)1, 100).ToArray();
            var twos = Enumerable.Repeat((byte)2, 100).ToArray();
            // Two threads each write 2000 blocks of 100 bytes, 200,000 of each value and 400,000
            // in all; only the counts are checked, not the order.
            var other = new Thread(() => { for (int i = 0; i < 2000; i++) port.ThreadedWrite(twos, 0, 100); });
            other.Start();
            for (int i = 0; i < 2000; i++) port.ThreadedWrite(ones, 0, 100);
            other.Join();
            var got = peer.WaitFor(400000, 250);
            port.Close();
            Assert.Equal(200000, got.Count(b => b == 1));
            Assert.Equal(200000, got.Count(b => b == 2));
        }
    }
}
