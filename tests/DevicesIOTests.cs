/*
 * Drives the GPS block and two sensor blocks through single activations and checks what they
 * publish. The GPS test writes three NMEA sentences to a temporary file and points GPS_DEVICE at
 * it before constructing the GPS. Each activate then reads one sentence, and an Interface wired to
 * the GPS's output 0 shows whether anything was written. The sensor test feeds a confidence
 * through Wire.Feed and sleeps past the scan period before every activate.
 */
using System;
using System.IO;
using System.Threading;
using Selnovia;
using Selnovia.Device.IO;
using Selnovia.Devices.IO;
using Xunit;

public class DevicesIOTests
{
    [Fact]
    public void GpsPublishesPositionAndSpeedFromNmeaSentences()
    {
        // The libGPSDevice stand-in (stubs/GPSDevice, built by its build.sh) reads the file GPS_DEVICE names.
        string log = Path.GetTempFileName();
        File.WriteAllLines(log, new[] {
            "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47",
            "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A",
            "$GPRMC,123520,V,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*77" });
        // Set before the GPS is constructed so it opens this log; finally clears the variable
        // again so other tests see no value.
        Environment.SetEnvironmentVariable("GPS_DEVICE", log);
        var gps = new GPS();
        try
        {
            var sink = new Interface();
            sink.configure(1);
            sink.connectInput(0, gps, 0);

            gps.activate(); // GGA
            var lat = (GPSCoord)gps.readOutput(0);
            var lon = (GPSCoord)gps.readOutput(1);
            // Latitude 4807.038 is NMEA ddmm.mmm, so it is 48 + 7.038 / 60 = 48.1173; longitude
            // 01131.000 is 11 + 31 / 60 = 11.5167.
            Assert.Equal(48.1173, lat.pos, 4);
            Assert.Equal('N', lat.heading);
            Assert.Equal(11.5167, lon.pos, 4);
            Assert.Equal('E', lon.heading);
            gps.activate(); // RMC
            // The RMC speed field 022.4 is published unscaled as 22.4.
            Assert.Equal(22.4, ((GPSSpeed)gps.readOutput(2)).speed, 6);

            // The valid sentences leave a value on the sink; after the RMC whose status is V, the
            // next read finds none.
            Assert.NotNull(sink.readInput(0, true));
            gps.activate(); // RMC without a fix: nothing is written
            Assert.Null(sink.readInput(0, true));
        }
        finally
        {
            gps.cleanUp();
            Environment.SetEnvironmentVariable("GPS_DEVICE", null);
            File.Delete(log);
        }
    }

    [Fact]
    public void SensorForwardsItsConfidenceAndIgnoresAZeroOne()
    {
        foreach (SlotModule sensor in new SlotModule[] { new SonarSensor(), new LightSensor() })
        {
            var source = Wire.Feed(sensor, 0);
            foreach (double confidence in new[] { 40.0, 0.0 })
            {
                source.writeOutput(0, new CDouble(confidence));
                Thread.Sleep(150); // past the 0.1 s scan period
                sensor.activate();
                // Both passes expect 40 on output 1, so the 0.0 written second leaves the earlier
                // 40 in place; output 0 reads 0 throughout.
                Assert.Equal(0.0, ((CVar)sensor.readOutput(0)).ToDouble());
                Assert.Equal(40.0, ((CVar)sensor.readOutput(1)).ToDouble());
            }
        }
    }
}
