/*
 * Builds a simulated wall-following robot, wires its modules together and runs them on two polling
 * loops until told to stop. Init creates one shared Sim object, builds every device module on it,
 * configures all modules, connects controller and device ports, and registers the device loop as a
 * background thread. Run starts that thread, runs the controller loop on the calling thread, and
 * calls programShutdown once that loop ends. Both loops and the Pause, Resume and Stop methods
 * share the single Utilities object, which is the only coordination between the threads. Init must
 * run before Run, because every field is null until Init assigns it.
 */
using System.Threading;
using System.Timers;
using Selnovia;
using Selnovia.Devices.Robots;
using Selnovia.Modules;
using Selnovia.Modules.Debug;
using Selnovia.Modules.Controller;
using Selnovia.Modules.MotionController;

namespace Selnovia
{
 /// <summary>
 /// Implements IRobot. The caller gets the robot object from Init and then drives the lifecycle
 /// through Run, Pause, Resume and Stop.
 /// </summary>
 public class GeneratedRobot : IRobot 
 {
 // Module instances contained in Robot
public Selnovia.Devices.Robots.Sim Roomba764d73b307ed43d1948dade747619d7a;
/// <summary>
/// Device modules. Each is constructed in Init around the one shared Sim instance, activated by the
/// I/O loop and cleaned up in programShutdown.
/// </summary>
private Selnovia.Devices.Robots.SimRobotPosition2D SimRobotPosition2D59302412f8b64e0aa95a9a348146a26a;
private Selnovia.Devices.Robots.SimWallSensor SimWallSensorbbae5b2fd0a7404699b938a1025345b1;
private Selnovia.Devices.Robots.SimMotorOverCurrentSensor SimMotorOverCurrentSensordbc20f7d98d84e0880957b30a02bf060;
private Selnovia.Devices.Robots.SimWheelDropSensor SimWheelDropSensor743255c7e8fa4dd1a91e07964fbbc2a7;
private Selnovia.Devices.Robots.SimWheelDropSensor SimWheelDropSensorf2d9d733b5334479bc8f45ddb89a747e;
private Selnovia.Devices.Robots.SimWheelDropSensor SimWheelDropSensor0d4b2ee35b6f43c995da8f770099929d;
private Selnovia.Devices.Robots.SimCliffSensor SimCliffSensor9153cd4617d848e5903420cf6037e8ef;
private Selnovia.Devices.Robots.SimCliffSensor SimCliffSensor52be70a63d2241b5a570cfcba4943147;
private Selnovia.Devices.Robots.SimCliffSensor SimCliffSensor8b939d8f74af4eb7af97d7e7d9f27320;
private Selnovia.Devices.Robots.SimCliffSensor SimCliffSensor2fc73fbdc6e44761b1d004a3708db9fe;
private Selnovia.Devices.Robots.SimRemoteControlCommand SimRemoteControlCommand8b6f3f8ce29a44d4ae2e382603b24a3d;
private Selnovia.Devices.Robots.SimPowerSystem SimPowerSystema99c2d86d0084acfa99275c2ff95a958;
private Selnovia.Devices.Robots.SimButton SimButton9fac443311164308a95f95441c61d401;
private Selnovia.Devices.Robots.SimButton SimButton3470e01716f944caa06f0b9a214d6c0f;
private Selnovia.Devices.Robots.SimButton SimButtond20bd26a27e94708a9295623860c28bb;
private Selnovia.Devices.Robots.SimButton SimButton5ea54019a1a142ddbfe560f2a2e533fa;
private Selnovia.Devices.Robots.SimBumperSensor SimBumperSensor33d3dbe795114afe906f336d6811703b;
private Selnovia.Devices.Robots.SimBumperSensor SimBumperSensor51c16304a1164d898c36295705942f94;
private Selnovia.Devices.Robots.SimCleanSystem SimCleanSystem0c6f9adc7196416581b2b1891b2096d7;
private Selnovia.Devices.Robots.SimMotionSystem2D SimMotionSystem2Dba6a9ef7683c44f183e1d120c864b1b3;
private Selnovia.Devices.Robots.SimLED SimLED09fb9230fa96493ea0985f0a8eb58c00;
private Selnovia.Devices.Robots.SimLED SimLEDab759eb3a65546568d58a4aea7a6631a;
private Selnovia.Devices.Robots.SimLED SimLED76e78b0c785a42beba313a7b0165086f;
private Selnovia.Devices.Robots.SimLED SimLEDd813b6dbdde14d9db179869a8a9126f1;
/// <summary>
/// The input and output Interface pair for the wall-follower side. The main execution loop
/// activates them at the start and at the end of each pass.
/// </summary>
private Interface SimpleWallFollower_ArchInputs37d323ea5378465a939e234116a29417;
private Interface SimpleWallFollower_ArchOutputs31f89c677ffb453e897e5f107ca6db90;
/// <summary>
/// Receives one value from SimpleMotionController and one from WallFollowerController, so it
/// observes both controllers.
/// </summary>
private Selnovia.Modules.Debug.FileWriter FileWriterb353e60213c04f58ac6f50b9b4041d8b;
/// <summary>
/// Takes the wall sensor, the two bumper sensors and a feedback value from SimpleMotionController
/// as inputs. Its outputs 2 and 3 drive SimpleMotionController.
/// </summary>
private Selnovia.Modules.Controller.WallFollowerController WallFollowerController83436099e3e5488887bbcf35da302dea;
/// <summary>
/// Sits between the wall follower and the motion system. It reads WallFollowerController outputs 2
/// and 3, feeds output 1 to SimMotionSystem2D and output 2 back to WallFollowerController.
/// </summary>
private Selnovia.Modules.MotionController.SimpleMotionController SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6;
private Interface Roomba_RobotInputs135cbdae5f65440fbbd1f1621e26119f;
private Interface Roomba_RobotOutputs4410936fab0c4c368b5f967027cd6c3d;
/// <summary>
/// The only state the loops and the public control methods share. The loops read it through
/// keepGoing and processingEnabled, and Init, Run, Pause, Resume and Stop call into it.
/// </summary>
private Utilities Utilitiesf82f9ceb306b4db9835782f08af7b778;

                /// <summary>
                /// Runs on the thread registered in Init. It repeatedly activates every device
                /// module built on the Sim instance, independently of the controller loop.
                /// </summary>
                void Roomba_IOSubSystem()
                {
            // The loop ends only when keepGoing returns false. The check happens once per pass, so
            // an exit request takes effect after at most one sleep and one full round of
            // activations.
            while ( Utilitiesf82f9ceb306b4db9835782f08af7b778.keepGoing() )
            {
                // The 10 ms sleep paces the loop and keeps it from spinning at full speed. It
                // still runs while processing is disabled, so a paused loop keeps polling at this
                // rate without doing work.
                System.Threading.Thread.Sleep(10);
                
                // When processing is disabled, the pass skips all activations and goes back to
                // sleep. The loop stays alive so that work can resume without restarting the
                // thread.
                if ( Utilitiesf82f9ceb306b4db9835782f08af7b778.processingEnabled() )
                {
                     // Activation order follows the field order. SimMotionSystem2D is activated
                     // here on this thread, but its input 1 is fed by SimpleMotionController,
                     // which runs on the main thread, so that connection carries values between
                     // the two threads.
                     SimRobotPosition2D59302412f8b64e0aa95a9a348146a26a.activate();
                SimWallSensorbbae5b2fd0a7404699b938a1025345b1.activate();
                SimMotorOverCurrentSensordbc20f7d98d84e0880957b30a02bf060.activate();
                SimWheelDropSensor743255c7e8fa4dd1a91e07964fbbc2a7.activate();
                SimWheelDropSensorf2d9d733b5334479bc8f45ddb89a747e.activate();
                SimWheelDropSensor0d4b2ee35b6f43c995da8f770099929d.activate();
                SimCliffSensor9153cd4617d848e5903420cf6037e8ef.activate();
                SimCliffSensor52be70a63d2241b5a570cfcba4943147.activate();
                SimCliffSensor8b939d8f74af4eb7af97d7e7d9f27320.activate();
                SimCliffSensor2fc73fbdc6e44761b1d004a3708db9fe.activate();
                SimRemoteControlCommand8b6f3f8ce29a44d4ae2e382603b24a3d.activate();
                SimPowerSystema99c2d86d0084acfa99275c2ff95a958.activate();
                SimButton9fac443311164308a95f95441c61d401.activate();
                SimButton3470e01716f944caa06f0b9a214d6c0f.activate();
                SimButtond20bd26a27e94708a9295623860c28bb.activate();
                SimButton5ea54019a1a142ddbfe560f2a2e533fa.activate();
                SimBumperSensor33d3dbe795114afe906f336d6811703b.activate();
                SimBumperSensor51c16304a1164d898c36295705942f94.activate();
                SimCleanSystem0c6f9adc7196416581b2b1891b2096d7.activate();
                SimMotionSystem2Dba6a9ef7683c44f183e1d120c864b1b3.activate();
                SimLED09fb9230fa96493ea0985f0a8eb58c00.activate();
                SimLEDab759eb3a65546568d58a4aea7a6631a.activate();
                SimLED76e78b0c785a42beba313a7b0165086f.activate();
                SimLEDd813b6dbdde14d9db179869a8a9126f1.activate();

                }
            }
        }

        /// <summary>
        /// Runs on whichever thread calls Run and blocks it until keepGoing returns false. It uses
        /// the same keepGoing check, processingEnabled check and 10 ms pacing as the I/O loop.
        /// </summary>
        void SimpleWallFollower_MainExecutionThread()
                {
            while ( Utilitiesf82f9ceb306b4db9835782f08af7b778.keepGoing() )
            {
                System.Threading.Thread.Sleep(10);
                
                if ( Utilitiesf82f9ceb306b4db9835782f08af7b778.processingEnabled() )
                {
                     


 // The order within a pass matters. The inputs interface goes first and the outputs interface
 // last, with the logger and both controllers in between.
 SimpleWallFollower_ArchInputs37d323ea5378465a939e234116a29417.activate();
                FileWriterb353e60213c04f58ac6f50b9b4041d8b.activate();
                // WallFollowerController and SimpleMotionController feed each other: outputs 2 and
                // 3 go one way, and output 2 comes back into input 5. Activating the wall follower
                // first means it runs before the motion controller has been activated in the
                // current pass.
                WallFollowerController83436099e3e5488887bbcf35da302dea.activate();
                // Runs after WallFollowerController in the same pass, so it is activated after the
                // module that drives its inputs 2 and 3.
                SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6.activate();
                SimpleWallFollower_ArchOutputs31f89c677ffb453e897e5f107ca6db90.activate();

                }
            }
        }

/// <summary>
/// Runs once, after the main loop has returned. It first detaches every input connected in Init,
/// then calls cleanUp on every module, starting with the shared Sim instance.
/// </summary>
void programShutdown()
{
    // The disconnects undo Init's connectInput calls in exactly reverse order. For example, the
    // last connection made, SimpleMotionController input 3, is removed first, and the first one
    // made, SimMotionSystem2D input 1, is removed last.
    SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6.disconnectInput(3);
    SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6.disconnectInput(2);
    WallFollowerController83436099e3e5488887bbcf35da302dea.disconnectInput(4);
    WallFollowerController83436099e3e5488887bbcf35da302dea.disconnectInput(3);
    WallFollowerController83436099e3e5488887bbcf35da302dea.disconnectInput(2);
    WallFollowerController83436099e3e5488887bbcf35da302dea.disconnectInput(5);
    FileWriterb353e60213c04f58ac6f50b9b4041d8b.disconnectInput(1);
    FileWriterb353e60213c04f58ac6f50b9b4041d8b.disconnectInput(0);
    SimMotionSystem2Dba6a9ef7683c44f183e1d120c864b1b3.disconnectInput(1);
// cleanUp begins here, after every connection has been removed. The shared Sim instance is cleaned
// up before the device modules that were built on it.
Roomba764d73b307ed43d1948dade747619d7a.cleanUp();
SimRobotPosition2D59302412f8b64e0aa95a9a348146a26a.cleanUp();
SimWallSensorbbae5b2fd0a7404699b938a1025345b1.cleanUp();
SimMotorOverCurrentSensordbc20f7d98d84e0880957b30a02bf060.cleanUp();
SimWheelDropSensor743255c7e8fa4dd1a91e07964fbbc2a7.cleanUp();
SimWheelDropSensorf2d9d733b5334479bc8f45ddb89a747e.cleanUp();
SimWheelDropSensor0d4b2ee35b6f43c995da8f770099929d.cleanUp();
SimCliffSensor9153cd4617d848e5903420cf6037e8ef.cleanUp();
SimCliffSensor52be70a63d2241b5a570cfcba4943147.cleanUp();
SimCliffSensor8b939d8f74af4eb7af97d7e7d9f27320.cleanUp();
SimCliffSensor2fc73fbdc6e44761b1d004a3708db9fe.cleanUp();
SimRemoteControlCommand8b6f3f8ce29a44d4ae2e382603b24a3d.cleanUp();
SimPowerSystema99c2d86d0084acfa99275c2ff95a958.cleanUp();
SimButton9fac443311164308a95f95441c61d401.cleanUp();
SimButton3470e01716f944caa06f0b9a214d6c0f.cleanUp();
SimButtond20bd26a27e94708a9295623860c28bb.cleanUp();
SimButton5ea54019a1a142ddbfe560f2a2e533fa.cleanUp();
SimBumperSensor33d3dbe795114afe906f336d6811703b.cleanUp();
SimBumperSensor51c16304a1164d898c36295705942f94.cleanUp();
SimCleanSystem0c6f9adc7196416581b2b1891b2096d7.cleanUp();
SimMotionSystem2Dba6a9ef7683c44f183e1d120c864b1b3.cleanUp();
SimLED09fb9230fa96493ea0985f0a8eb58c00.cleanUp();
SimLEDab759eb3a65546568d58a4aea7a6631a.cleanUp();
SimLED76e78b0c785a42beba313a7b0165086f.cleanUp();
SimLEDd813b6dbdde14d9db179869a8a9126f1.cleanUp();
SimpleWallFollower_ArchInputs37d323ea5378465a939e234116a29417.cleanUp();
SimpleWallFollower_ArchOutputs31f89c677ffb453e897e5f107ca6db90.cleanUp();
FileWriterb353e60213c04f58ac6f50b9b4041d8b.cleanUp();
WallFollowerController83436099e3e5488887bbcf35da302dea.cleanUp();
SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6.cleanUp();
Roomba_RobotInputs135cbdae5f65440fbbd1f1621e26119f.cleanUp();
Roomba_RobotOutputs4410936fab0c4c368b5f967027cd6c3d.cleanUp();
}
           // GENERIC ROBOT INTERFACE
           public Robot Init()
           {
               // Initialize all module instances contained in Robot
Roomba764d73b307ed43d1948dade747619d7a= new Selnovia.Devices.Robots.Sim();
// Every device module receives the same Sim instance in its constructor. The Sim object must
// therefore be created first, and all devices share it.
SimRobotPosition2D59302412f8b64e0aa95a9a348146a26a= new Selnovia.Devices.Robots.SimRobotPosition2D(Roomba764d73b307ed43d1948dade747619d7a);
SimWallSensorbbae5b2fd0a7404699b938a1025345b1= new Selnovia.Devices.Robots.SimWallSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimMotorOverCurrentSensordbc20f7d98d84e0880957b30a02bf060= new Selnovia.Devices.Robots.SimMotorOverCurrentSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimWheelDropSensor743255c7e8fa4dd1a91e07964fbbc2a7= new Selnovia.Devices.Robots.SimWheelDropSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimWheelDropSensorf2d9d733b5334479bc8f45ddb89a747e= new Selnovia.Devices.Robots.SimWheelDropSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimWheelDropSensor0d4b2ee35b6f43c995da8f770099929d= new Selnovia.Devices.Robots.SimWheelDropSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimCliffSensor9153cd4617d848e5903420cf6037e8ef= new Selnovia.Devices.Robots.SimCliffSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimCliffSensor52be70a63d2241b5a570cfcba4943147= new Selnovia.Devices.Robots.SimCliffSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimCliffSensor8b939d8f74af4eb7af97d7e7d9f27320= new Selnovia.Devices.Robots.SimCliffSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimCliffSensor2fc73fbdc6e44761b1d004a3708db9fe= new Selnovia.Devices.Robots.SimCliffSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimRemoteControlCommand8b6f3f8ce29a44d4ae2e382603b24a3d= new Selnovia.Devices.Robots.SimRemoteControlCommand(Roomba764d73b307ed43d1948dade747619d7a);
SimPowerSystema99c2d86d0084acfa99275c2ff95a958= new Selnovia.Devices.Robots.SimPowerSystem(Roomba764d73b307ed43d1948dade747619d7a);
SimButton9fac443311164308a95f95441c61d401= new Selnovia.Devices.Robots.SimButton(Roomba764d73b307ed43d1948dade747619d7a);
SimButton3470e01716f944caa06f0b9a214d6c0f= new Selnovia.Devices.Robots.SimButton(Roomba764d73b307ed43d1948dade747619d7a);
SimButtond20bd26a27e94708a9295623860c28bb= new Selnovia.Devices.Robots.SimButton(Roomba764d73b307ed43d1948dade747619d7a);
SimButton5ea54019a1a142ddbfe560f2a2e533fa= new Selnovia.Devices.Robots.SimButton(Roomba764d73b307ed43d1948dade747619d7a);
SimBumperSensor33d3dbe795114afe906f336d6811703b= new Selnovia.Devices.Robots.SimBumperSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimBumperSensor51c16304a1164d898c36295705942f94= new Selnovia.Devices.Robots.SimBumperSensor(Roomba764d73b307ed43d1948dade747619d7a);
SimCleanSystem0c6f9adc7196416581b2b1891b2096d7= new Selnovia.Devices.Robots.SimCleanSystem(Roomba764d73b307ed43d1948dade747619d7a);
SimMotionSystem2Dba6a9ef7683c44f183e1d120c864b1b3= new Selnovia.Devices.Robots.SimMotionSystem2D(Roomba764d73b307ed43d1948dade747619d7a);
SimLED09fb9230fa96493ea0985f0a8eb58c00= new Selnovia.Devices.Robots.SimLED(Roomba764d73b307ed43d1948dade747619d7a);
SimLEDab759eb3a65546568d58a4aea7a6631a= new Selnovia.Devices.Robots.SimLED(Roomba764d73b307ed43d1948dade747619d7a);
SimLED76e78b0c785a42beba313a7b0165086f= new Selnovia.Devices.Robots.SimLED(Roomba764d73b307ed43d1948dade747619d7a);
SimLEDd813b6dbdde14d9db179869a8a9126f1= new Selnovia.Devices.Robots.SimLED(Roomba764d73b307ed43d1948dade747619d7a);
// The four Interface objects and the Utilities object take no constructor arguments. Their only
// setup is the configure(0) calls below.
SimpleWallFollower_ArchInputs37d323ea5378465a939e234116a29417= new Interface();
SimpleWallFollower_ArchOutputs31f89c677ffb453e897e5f107ca6db90= new Interface();
FileWriterb353e60213c04f58ac6f50b9b4041d8b= new Selnovia.Modules.Debug.FileWriter();
WallFollowerController83436099e3e5488887bbcf35da302dea= new Selnovia.Modules.Controller.WallFollowerController();
SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6= new Selnovia.Modules.MotionController.SimpleMotionController();
Roomba_RobotInputs135cbdae5f65440fbbd1f1621e26119f= new Interface();
Roomba_RobotOutputs4410936fab0c4c368b5f967027cd6c3d= new Interface();
// Creating Utilities here means that Run, Pause, Resume and Stop depend on Init having run first.
Utilitiesf82f9ceb306b4db9835782f08af7b778= new Utilities();
           
// Configure all module instances contained in Robot
Roomba764d73b307ed43d1948dade747619d7a.configure(0.05);
// Every device gets the same first argument as Sim's 0.05 and the same third argument, -2. The
// middle argument tells instances of one type apart: for example, the cliff sensors get 0, 3, 1, 2
// in field order and the LEDs get 0 to 3.
SimRobotPosition2D59302412f8b64e0aa95a9a348146a26a.configure(0.05, 0, -2);
SimWallSensorbbae5b2fd0a7404699b938a1025345b1.configure(0.05, 0, -2);
SimMotorOverCurrentSensordbc20f7d98d84e0880957b30a02bf060.configure(0.05, 0, -2);
SimWheelDropSensor743255c7e8fa4dd1a91e07964fbbc2a7.configure(0.05, 0, -2);
SimWheelDropSensorf2d9d733b5334479bc8f45ddb89a747e.configure(0.05, 1, -2);
SimWheelDropSensor0d4b2ee35b6f43c995da8f770099929d.configure(0.05, 2, -2);
SimCliffSensor9153cd4617d848e5903420cf6037e8ef.configure(0.05, 0, -2);
SimCliffSensor52be70a63d2241b5a570cfcba4943147.configure(0.05, 3, -2);
SimCliffSensor8b939d8f74af4eb7af97d7e7d9f27320.configure(0.05, 1, -2);
SimCliffSensor2fc73fbdc6e44761b1d004a3708db9fe.configure(0.05, 2, -2);
SimRemoteControlCommand8b6f3f8ce29a44d4ae2e382603b24a3d.configure(0.05, 0, -2);
SimPowerSystema99c2d86d0084acfa99275c2ff95a958.configure(0.05, 0, -2);
SimButton9fac443311164308a95f95441c61d401.configure(0.05, 0, -2);
SimButton3470e01716f944caa06f0b9a214d6c0f.configure(0.05, 1, -2);
SimButtond20bd26a27e94708a9295623860c28bb.configure(0.05, 2, -2);
SimButton5ea54019a1a142ddbfe560f2a2e533fa.configure(0.05, 3, -2);
SimBumperSensor33d3dbe795114afe906f336d6811703b.configure(0.05, 0, -2);
SimBumperSensor51c16304a1164d898c36295705942f94.configure(0.05, 1, -2);
SimCleanSystem0c6f9adc7196416581b2b1891b2096d7.configure(0.05, 0, -2);
SimMotionSystem2Dba6a9ef7683c44f183e1d120c864b1b3.configure(0.05, 0, -2);
SimLED09fb9230fa96493ea0985f0a8eb58c00.configure(0.05, 0, -2);
SimLEDab759eb3a65546568d58a4aea7a6631a.configure(0.05, 1, -2);
SimLED76e78b0c785a42beba313a7b0165086f.configure(0.05, 2, -2);
SimLEDd813b6dbdde14d9db179869a8a9126f1.configure(0.05, 3, -2);
SimpleWallFollower_ArchInputs37d323ea5378465a939e234116a29417.configure(0);
SimpleWallFollower_ArchOutputs31f89c677ffb453e897e5f107ca6db90.configure(0);
// FileWriter is configured with a single string argument.
FileWriterb353e60213c04f58ac6f50b9b4041d8b.configure("/Users/jdoe/Selnovia/projects/SimpleWall/Roomba/debug.log");
SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6.configure("SimpleMotionController", 0.05, 0.1);
Roomba_RobotInputs135cbdae5f65440fbbd1f1621e26119f.configure(0);
Roomba_RobotOutputs4410936fab0c4c368b5f967027cd6c3d.configure(0);
           
// Inter-module connections
SimMotionSystem2Dba6a9ef7683c44f183e1d120c864b1b3.connectInput(1,SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6,1);
FileWriterb353e60213c04f58ac6f50b9b4041d8b.connectInput(0,SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6,3);
FileWriterb353e60213c04f58ac6f50b9b4041d8b.connectInput(1,WallFollowerController83436099e3e5488887bbcf35da302dea,4);
// Closes the feedback loop: SimpleMotionController output 2 returns into WallFollowerController
// input 5, while inputs 2 to 4 come from the wall sensor and the two bumper sensors.
WallFollowerController83436099e3e5488887bbcf35da302dea.connectInput(5,SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6,2);
WallFollowerController83436099e3e5488887bbcf35da302dea.connectInput(2,SimWallSensorbbae5b2fd0a7404699b938a1025345b1,0);
WallFollowerController83436099e3e5488887bbcf35da302dea.connectInput(3,SimBumperSensor33d3dbe795114afe906f336d6811703b,0);
WallFollowerController83436099e3e5488887bbcf35da302dea.connectInput(4,SimBumperSensor51c16304a1164d898c36295705942f94,0);
// WallFollowerController outputs 2 and 3 map one-to-one onto SimpleMotionController inputs 2 and
// 3.
SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6.connectInput(2,WallFollowerController83436099e3e5488887bbcf35da302dea,2);
SimpleMotionControllerec535480ab654d32b52a41a9427ca4a6.connectInput(3,WallFollowerController83436099e3e5488887bbcf35da302dea,3);

               // Setup application IO Thread
	           Utilitiesf82f9ceb306b4db9835782f08af7b778.addThread( new System.Threading.ThreadStart(Roomba_IOSubSystem) );
               // The returned object is the same Sim instance that every device module was
               // constructed with, so the caller and the devices act on one object.
               return Roomba764d73b307ed43d1948dade747619d7a;
           }

           /// <summary>
           /// Blocks until the main execution loop ends. The I/O thread is started first so device
           /// activity is already running when the controllers begin, and shutdown happens on this
           /// thread once the loop returns.
           /// </summary>
           public void Run()
           {
                // Run all application threads
                Utilitiesf82f9ceb306b4db9835782f08af7b778.startAllThreads();
               // Run main execution thread
               SimpleWallFollower_MainExecutionThread();
               // Shut down the process after main execution completed
               programShutdown();
           }
           /// <summary>
           /// Delegates to Utilities. The loops see the effect only through processingEnabled and
           /// keepGoing, which they check once per 10 ms pass.
           /// </summary>
           public void Pause()
           {
                Utilitiesf82f9ceb306b4db9835782f08af7b778.pause();
           }
           /// <summary>
           /// Delegates to Utilities. Both loops keep running while paused, so resuming needs no
           /// thread restart.
           /// </summary>
           public void Resume()
           {
                Utilitiesf82f9ceb306b4db9835782f08af7b778.resume();
           }
           /// <summary>
           /// Delegates to Utilities. Run reaches programShutdown only after the main loop's
           /// keepGoing check returns false.
           /// </summary>
           public void Stop()
           {
                Utilitiesf82f9ceb306b4db9835782f08af7b778.shutdownNow();
           }
}
 } // namespace Selnovia
