/*
 * Checks the simulated Roomba and Create serial emulators by playing their client over loopback
 * UDP. Exchange calls activate after each datagram so the emulator processes it, then checks the
 * motion it put into the Sim. It then sets some sensors, requests a sensor group and compares the
 * reply bytes. A last activate with no pending command must send nothing. SimSocketSerial's IsOpen
 * is checked across Open and Close.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Selnovia;
using Selnovia.Devices.Robots;
using Xunit;

public class SciEmulatorTests
{
    [Fact]
    public void RoombaEmulatorDrivesSimAndAnswersSensorRequestOnce()
    {
        // DRIVE 200 mm/s, radius 0x8000 (straight).
        Exchange(sim => new SimRoombaSCI(sim), (sci, port) => ((SimRoombaSCI)sci).configure(0.05, "localhost", port, 0, -2),
                 new byte[] { 137, 0, 200, 0x80, 0 }, new byte[] { 2, 1, 0, 0, 1, 0, 0, 0, 200, 200 });
    }

    [Fact]
    public void CreateEmulatorDrivesSimAndAnswersSensorRequestOnce()
    {
        // DRIVE DIRECT, both wheels 200 mm/s: straight ahead along X.
        Exchange(sim => new SimCreateSCI(sim), (sci, port) => ((SimCreateSCI)sci).configure(0.05, "localhost", port, 0, -2),
                 new byte[] { 145, 0, 200, 0, 200 }, new byte[] { 2, 1, 0, 0, 1, 0, 0, 0, 0, 0 });
    }

    [Fact]
    public void SocketSerialIsOpenFromOpenToClose()
    {
        int port;
        // The probe takes a free loopback port and releases it on dispose, so the emulator can be
        // configured to use it.
        using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        var serial = new SimSocketSerial { PortName = "localhost:" + port };
        serial.Open();
        Assert.True(serial.IsOpen);
        serial.Close();
        Assert.False(serial.IsOpen);
    }

    // Plays the SCI client over loopback UDP: START, a drive command, then sensor group 1 (packets 7-16).
    static void Exchange(Func<Sim, SlotModule> create, Action<SlotModule, int> configure, byte[] drive, byte[] group1)
    {
        var sim = new Sim();
        var sci = create(sim);
        int port;
        using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        // Configured before any datagram is sent, so the emulator listens on that port first.
        configure(sci, port);
        var to = new IPEndPoint(IPAddress.Loopback, port);
        var from = new IPEndPoint(IPAddress.Any, 0);
        using (var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        try
        {
            // A reply that never comes fails after 2 s instead of hanging the test.
            client.Client.ReceiveTimeout = 2000;
            foreach (var command in new[] { new byte[] { 128 }, drive })
            {
                client.Send(command, command.Length, to);
                sci.activate();
            }
            // The drive command at 200 mm/s shows up as 0.2 in the motion system's X, compared to
            // 6 decimals.
            Assert.Equal(0.2, sim.GetMotionSystem2D(0).X, 6);
            Assert.Equal(0.0, sim.GetMotionSystem2D(0).Y, 6);

            sim.SetBumper(0, new CBool(true));
            sim.SetWallDI(0, new CBool(true));
            sim.SetCliffSensors(2, new CBool(true));
            // Requests sensor group 1 after setting bumper, wall and cliff values in the Sim.
            client.Send(new byte[] { 142, 1 }, 2, to);
            sci.activate();
            Assert.Equal(group1, client.Receive(ref from));

            // No new command: the emulator's read times out and nothing more is sent.
            sci.activate();
            // A shorter timeout, since here the receive is expected to fail.
            client.Client.ReceiveTimeout = 300;
            Assert.Throws<SocketException>(() => client.Receive(ref from));
        }
        finally
        {
            // Runs in finally, so the emulator's socket is released even when an assertion fails.
            sci.cleanUp();
        }
    }
}
