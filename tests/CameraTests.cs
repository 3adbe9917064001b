/*
 * Checks that a Camera configured for camera 0 publishes an Image read from the PPM file named by
 * SELNOVIA_CAMERA_FILE. The frame's size comes from the file's P6 header, so it must be 40x30
 * although the configuration asks for 320x240, and its pixels must keep the written colour.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Selnovia;
using Selnovia.Devices.IO;
using Xunit;

public class CameraTests
{
    [Fact]
    public void CameraPublishesFramesOfTheFileItIsGivenForCameraZero()
    {
        // The camera stand-in (stubs/OpenCV) opens the file SELNOVIA_CAMERA_FILE names for camera 0:
        // here a 40x30 image of red 10, green 20, blue 30.
        string file = Path.Combine(Path.GetTempPath(), "camera-" + Guid.NewGuid().ToString("N") + ".ppm");
        // The header is followed by 40 * 30 = 1200 pixels of three bytes each, 3600 bytes in all.
        File.WriteAllBytes(file, Encoding.ASCII.GetBytes("P6\n40 30\n255\n")
            .Concat(Enumerable.Repeat(new byte[] { 10, 20, 30 }, 40 * 30).SelectMany(b => b)).ToArray());
        Environment.SetEnvironmentVariable("SELNOVIA_CAMERA_FILE", file);
        var camera = new Camera();
        try
        {
            camera.configure(0, 320, 240, 0.033, 1);
            Thread.Sleep(50);
            camera.activate();
            var frame = (Image)camera.readOutput(0);
            var pixel = new Pixel();
            // (39, 29) is the bottom right pixel, the last three bytes of the file.
            frame.getPixel(39, 29, pixel);
            Assert.Equal((40, 30), (frame.Width, frame.Height));
            Assert.Equal(40, CV.cvGetSize(frame.IplImagePtr).width);
            Assert.Equal((10.0, 20.0, 30.0), (pixel.Red, pixel.Green, pixel.Blue));
        }
        finally
        {
            camera.cleanUp();
            Environment.SetEnvironmentVariable("SELNOVIA_CAMERA_FILE", null);
            File.Delete(file);
        }
    }
}
