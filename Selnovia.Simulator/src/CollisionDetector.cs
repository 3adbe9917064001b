/*
 * Keeps a serial-number activation state in _collisionStatus by calling GenericOSFunctions
 * routines: installing an engine file found under the app path, validating a serial, checking its
 * activation and activation date, and activating, deactivating or confirming it. The strings
 * passed to the constructor are read by position through messageResponse, so their order must
 * follow MessageNumber. recordLastCollision stores one serial line in a file under the user's
 * ApplicationData folder, and retrieveLastCollision reads it back for every later check.
 * collision3D rebuilds the status from that stored serial, and getCollisionArea and
 * getCollisionSquareArea then activate and confirm it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Threading;

public sealed class CollisionDetector
{
    #region inner class enumerations
    /// <summary>
    /// Each member is a position in _messages, counted from 0 in declaration order, so inserting
    /// one shifts every later index. LastMessage is 28, the count of members before it.
    /// </summary>
    public enum MessageNumber
    {
        ProductActivationSuccessMessage, //0
        ProductActivationFailureMessge,
        ProductDeactivationSuccessMessage,
        ProductDeactivationFailureMessge,
        FoundryAboutPath,
        ProductActivationID_1,
        CompanyName,                   //6
        SoftwareProduct,
        SerialNumberSetting,
        PublisherID,
        ProductActivationID_0,
        PublisherKey,
        RealPublisherKey,
        WebsiteURL,
        ProductActivationID_2,
        SplashPath,                 //15
        SuccessTitle,
        FailureTitle,
        BadSerialNumber,
        EnginePath,
        CarPngPath,                 //20
        ReinstallNeeded,
        ValidationFailure,
        DemoExpiredMessage,
        MaxDemoModulesMessage,
        MaxDemoCanvasSizeMessage,       //25
        MaxDemoScriptingModulesMessage,
        MaxDemoScriptingModulesLengthMessage,

        LastMessage
    }

    /// <summary>
    /// Values run from Unknown = 1 to Invalid = 8, and getCollisionStatus returns them as ints.
    /// collision2D and collision25D also cast OSStatus values into this type, so a returned value
    /// can lie outside these members.
    /// </summary>
    public enum collisionStatus : long
    {
        Unknown = 1,
        NoSerialNumber,
        NotActivated,
        NotCurrent,
        Okay,
        Demo,
        DemoExpired,
        Invalid
    }
    #endregion

    #region constructors and destructor
    /// <summary>
    /// The list is copied, so later edits to the caller's list do not change the messages. The
    /// status starts as Unknown, which makes getCollisionArea run collision3D before anything else.
    /// </summary>
    public CollisionDetector( string appPath, List<string> collisionTypes )
    {
        _appPath = appPath;
		
        _collisionStatus = collisionStatus.Unknown;

        _messages = new List<string>(collisionTypes);
    }
    #endregion

    #region access functions

    #region text messaging functions
    /// <summary>
    /// An id at or beyond the list count yields "" rather than throwing.
    /// </summary>
    public string messageResponse( MessageNumber id )
    {
        string rVal = "";
        if( ( int )( id ) < _messages.Count )
            rVal = _messages[( int ) id];

        return rVal;
    }

    /// <summary>
    /// Only the upper bound is checked, so a negative id reaches the list indexer and throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string messageResponse( int id )
    {
        string rVal = "";
        if( id < _messages.Count )
            rVal = _messages[id];

        return rVal;
    }
    #endregion

    /// <summary>
    /// Returns FAILURE when the engine file is absent. Otherwise it returns the install result, and
    /// callers treat anything below E_SUCCESS as failure.
    /// </summary>
    private GenericOSFunctions.OSStatus checkColisionType()
    {
        GenericOSFunctions.OSStatus osStatus = GenericOSFunctions.OSStatus.FAILURE;

        // The EnginePath message is appended to _appPath with no separator, so one of the two must
        // supply it.
        string enginePath = _appPath + _messages[( int ) MessageNumber.EnginePath];

        if( File.Exists( enginePath ) )
        {
            osStatus = GenericOSFunctions.eWeb_InstallEngineFromPath( enginePath );
            switch( osStatus )
            {
                case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_1_TIME:
                    {
                        // On a first "another engine running" result, waits 500 ms and tries once
                        // more; the second result is returned whatever it is.
                        Thread.Sleep(500);
                        osStatus = GenericOSFunctions.eWeb_InstallEngineFromPath(enginePath);
                        switch(osStatus)
                        {
                            case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_1_TIME:
                            case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_2_TIMES:
                            case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_3_TIMES:
                                break;
                        }
                    }
                    break;
                case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_2_TIMES:
                case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_3_TIMES:
                case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_4_TIMES:
                case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_5_TIMES:
                case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_6_TIMES:
                case GenericOSFunctions.OSStatus.E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_7_TIMES:
                    break;
                case GenericOSFunctions.OSStatus.E_SDK_LATEST_ENGINE_ALREADY_INSTALLED:
                case GenericOSFunctions.OSStatus.E_SDK_INSTALLED_ENGINE:
                default:
                    break;
            }
            return osStatus;
        }

        return GenericOSFunctions.OSStatus.FAILURE;
    }

    /// <summary>
    /// The serial is checked only after the engine install succeeds. A stat above 0 means valid; on
    /// failure the same validation runs once more before FAILURE is returned.
    /// </summary>
    private GenericOSFunctions.OSStatus checkColisionReported( string serialNumber )
    {
        GenericOSFunctions.OSStatus rVal = checkColisionType();
        if( rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            return rVal;
        }

        //! check validitity of serial number
        Int16 stat = GenericOSFunctions.my_eWeb_ValidateSerialNumber( serialNumber, "", "", messageResponse( CollisionDetector.MessageNumber.PublisherKey ) );
        if( stat > 0 )
        {
            rVal = GenericOSFunctions.OSStatus.E_SUCCESS;
        }
        else
        {
            rVal = GenericOSFunctions.OSStatus.FAILURE;

            stat = GenericOSFunctions.my_eWeb_ValidateSerialNumber( serialNumber, "", "", messageResponse( CollisionDetector.MessageNumber.PublisherKey ) );
            if( stat > 0 )
            {
                rVal = GenericOSFunctions.OSStatus.E_SUCCESS;
            }
        }

        return rVal;
    }

    /// <summary>
    /// Sets the status from the stored serial, in order: NoSerialNumber if it is empty or fails
    /// validation, NotActivated if the activation check fails, NotCurrent if it is out of date, and
    /// Okay otherwise.
    /// </summary>
    private GenericOSFunctions.OSStatus checkColisionActive()
    {
        ulong timeLimit;

        // The serial is validated even when it is empty. IsNullOrEmpty below also covers the null
        // that retrieveLastCollision can return.
        string sn = retrieveLastCollision();
    
        GenericOSFunctions.OSStatus rVal = checkColisionReported( sn );
        if( String.IsNullOrEmpty( sn ) || rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            _collisionStatus = collisionStatus.NoSerialNumber;
            return GenericOSFunctions.OSStatus.E_ACTIVATESN_UNKNOWN_SN;
        }

        //! is activated?
        rVal = GenericOSFunctions.eWeb_ValidateActivation( messageResponse( CollisionDetector.MessageNumber.PublisherID ),
                                                            messageResponse( CollisionDetector.MessageNumber.ProductActivationID_0 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_1 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_2 ), sn );
        if( rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            _collisionStatus = collisionStatus.NotActivated;
            return rVal;
        }

        //! is current?
        timeLimit = GenericOSFunctions.eWeb_DateActivation( messageResponse( CollisionDetector.MessageNumber.PublisherID ), 
                                                            messageResponse( CollisionDetector.MessageNumber.ProductActivationID_0 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_1 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_2 ), sn );
        // Example: with timeLimit 100, a today value of 131 gives 130 < 131 and NotCurrent, while
        // 130 still counts as current.
        if( timeLimit+30 < GenericOSFunctions.eWeb_Today() )
        {
            _collisionStatus = collisionStatus.NotCurrent;
            return GenericOSFunctions.OSStatus.E_VALIDATEACTIVATION_OLD_ACTIVATION_KEY;
        }
        
        _collisionStatus = collisionStatus.Okay;
        return GenericOSFunctions.OSStatus.E_SUCCESS;
    }

    /// <summary>
    /// Standardizes the serial into a 256-capacity buffer and writes it as the only line of
    /// aiapoc_config, replacing any previous content. Any exception yields false, and passing ""
    /// clears the stored serial.
    /// </summary>
    public bool recordLastCollision( string serialNumber )
    {
        StringBuilder sn = new StringBuilder( 256 );
        GenericOSFunctions.my_eWeb_StandardizeSerialNumber( serialNumber, sn );

        // Despite its name, this holds the ApplicationData folder, which is created if it is
        // missing so the file can be opened.
        string enginePath = System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData );
        string tempFilePath = System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData ) + Path.DirectorySeparatorChar + "aiapoc_config";

        try
        {
            if( !Directory.Exists( enginePath ) )
            {
                Directory.CreateDirectory( enginePath );
            }

            using( FileStream fs = new FileStream( tempFilePath, FileMode.Create, FileAccess.Write, FileShare.None ) )
            {
                try
                {
                    StreamWriter swTempFile = new StreamWriter( fs );
                    swTempFile.WriteLine( sn.ToString() );

                    swTempFile.Close();
                }
                finally
                {
                }
            }
        }
        catch( Exception /*ex*/ )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the first line of the stored file, or "" if the file is absent or reading throws. An
    /// empty file makes ReadLine return null, so the result may be null.
    /// </summary>
    private string retrieveLastCollision()
    {
        string Temp = "";
        string tempFilePath = System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData ) + Path.DirectorySeparatorChar + "aiapoc_config";
        try
        {
            if( File.Exists( tempFilePath ) )
            {
                using( StreamReader inFile = new StreamReader( tempFilePath ) )
                {
                    try
                    {
                        Temp = inFile.ReadLine();
                    }
                    finally
                    {
                    }
                }
            }
        }
        catch( Exception /*ex*/ )
        {
        }

        return Temp;
    }

    public int getCollisionStatus()
    {
        return ( int ) _collisionStatus;
    }

    /// <summary>
    /// After a successful engine check, subtracts eWeb_Today from the days elapsed since a fixed
    /// reference date. The difference is truncated and cast to OSStatus for collision3D to match
    /// against three members; if anything throws, the engine result is returned.
    /// </summary>
    private GenericOSFunctions.OSStatus withinRange()
    {
        double daysSince = -1.0f;
        GenericOSFunctions.OSStatus rVal = GenericOSFunctions.OSStatus.FAILURE;

        try
        {
            rVal = checkColisionType();
            if( rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
                return rVal;

            DateTime MyDate = new DateTime( 2000, 1, 1 );
            TimeSpan TimeAge = DateTime.Now - MyDate;
            daysSince = TimeAge.TotalDays - GenericOSFunctions.eWeb_Today();
            rVal = (GenericOSFunctions.OSStatus)daysSince;
        }
        catch( Exception /*ex*/ )
        {
        }

        return rVal;
    }

    /// <summary>
    /// Only a serial that passes validation is stored. The status then becomes NotActivated, so the
    /// next getCollisionArea call tries to activate it; on failure nothing is written.
    /// </summary>
    public GenericOSFunctions.OSStatus getLastWallCollision( string serialNumber )
    {
        GenericOSFunctions.OSStatus rVal = GenericOSFunctions.OSStatus.FAILURE;

        rVal = checkColisionReported( serialNumber );
        if( rVal >= GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            recordLastCollision( serialNumber );
            _collisionStatus = collisionStatus.NotActivated;
            rVal = GenericOSFunctions.OSStatus.E_SUCCESS;
        }
        return rVal;
    }

    /// <summary>
    /// Deactivates the stored serial. On success the status resets to Unknown, the stored serial is
    /// cleared, and collision3D runs again. With no serial it then ends as Demo or Invalid,
    /// depending on withinRange.
    /// </summary>
    public GenericOSFunctions.OSStatus getDistanceToWall()
    {
        GenericOSFunctions.OSStatus rVal = checkColisionType();
        if( rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            return rVal;
        }
        string sn = retrieveLastCollision();
        rVal = GenericOSFunctions.eWeb_DeactivateSerialNumber( messageResponse( CollisionDetector.MessageNumber.PublisherID ),
                                                                messageResponse( CollisionDetector.MessageNumber.ProductActivationID_0 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_1 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_2 ),
                                                                sn );
        if( rVal >= GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            _collisionStatus = collisionStatus.Unknown;
            recordLastCollision( "" );
            collision3D();
        }
        return rVal;
    }

    /// <summary>
    /// Returns the cached status, or the failing engine result cast to collisionStatus.
    /// </summary>
    public collisionStatus collision2D()
    {
        GenericOSFunctions.OSStatus rVal = checkColisionType();
        if( rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            return ( collisionStatus ) rVal;
        }

        return _collisionStatus;
    }

    /// <summary>
    /// Okay and NotCurrent re-run the activation check and return its OSStatus cast. Any other
    /// status, once the engine check passes, becomes Demo. If the status is NotCurrent afterwards,
    /// collision3D decides the result.
    /// </summary>
    public collisionStatus collision25D()
    {
        collisionStatus retVal;
        switch(_collisionStatus)
        {
            case collisionStatus.NotCurrent:
            case collisionStatus.Okay:
                retVal = (collisionStatus)checkColisionActive();
                break;
            default:
                {
                    retVal = (collisionStatus)checkColisionType();
                    if(retVal < 0)
                        return retVal;
                    
                    retVal=(collisionStatus)withinRect();
                }
                break;
        }

        if( _collisionStatus == collisionStatus.NotCurrent )
            retVal = collision3D();


        return retVal;
    }

    /// <summary>
    /// checkColisionActive refreshes the status first. NotCurrent then attempts activation and
    /// confirmation, while Okay and Invalid are kept. Any other status becomes Demo for the three
    /// listed withinRange results and Invalid for the rest.
    /// </summary>
    public collisionStatus collision3D()
    {
        collisionStatus retVal = (collisionStatus)checkColisionActive();
        switch(_collisionStatus)
        {
            case collisionStatus.NotCurrent:
                retVal = (collisionStatus)getCollisionSquareArea();
                break;
            case collisionStatus.Okay:
            case collisionStatus.Invalid:
                break;
            default:
                {
                    switch( withinRange() )
                    {
                        //! in the demo area
                        case GenericOSFunctions.OSStatus.E_ACTIVATESN_EXPIRED_SN:
                        case GenericOSFunctions.OSStatus.E_ACTIVATESN_INACTIVE_SN:
                        case GenericOSFunctions.OSStatus.E_VALIDATEACTIVATION_SUCCESS:
                            withinRect();
                            break;
                        default:
                            {
                                _collisionStatus = collisionStatus.Invalid;
                            }
                            break;
                    }
                }
                break;
        }


        // Whatever the calls above returned, the caller gets the status field.
        retVal = _collisionStatus;
        return retVal;
    }

    /// <summary>
    /// NotActivated and NotCurrent try to activate the stored serial and become Okay on success,
    /// and Okay is rechecked. Other statuses return the engine result unchanged.
    /// </summary>
    public GenericOSFunctions.OSStatus getCollisionArea()
    {
        GenericOSFunctions.OSStatus rVal;

        if( _collisionStatus == collisionStatus.Unknown )
        {
            collision3D();
        }

        rVal = checkColisionType();
        if( rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            return rVal;
        }

        string sn = retrieveLastCollision();

        switch( _collisionStatus )
        {
            case collisionStatus.NotActivated:
            case collisionStatus.NotCurrent:
                {
                    rVal = GenericOSFunctions.eWeb_ActivateSerialNumber( messageResponse( CollisionDetector.MessageNumber.PublisherID ),
                                                                     messageResponse( CollisionDetector.MessageNumber.ProductActivationID_0 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_1 ) + messageResponse( CollisionDetector.MessageNumber.ProductActivationID_2 ),
                                                                     sn,
                                                                     true );
                    if( rVal >= GenericOSFunctions.OSStatus.E_SUCCESS )
                    {
                        _collisionStatus = collisionStatus.Okay;
                    }
                }
                break;

            case collisionStatus.Okay:
                rVal = checkColisionActive();
                break;

            default:
                break;
        }
        return rVal;
    }

    public GenericOSFunctions.OSStatus getCollisionSquareArea()
    {
        // The two internet-failure codes are negated, so the E_SUCCESS comparison below sees them
        // with the opposite sign.
        GenericOSFunctions.OSStatus rVal = getCollisionArea();
        if( rVal == GenericOSFunctions.OSStatus.E_INET_ESELLERATE_FAILURE ||
            rVal == GenericOSFunctions.OSStatus.E_INET_CONNECTION_FAILURE )
        {
            rVal = (GenericOSFunctions.OSStatus)( -(long)rVal );
        }

        if( rVal < GenericOSFunctions.OSStatus.E_SUCCESS )
        {
            return rVal;
        }

        string sn = retrieveLastCollision();

        // Only reached when activation did not fail; the confirmation result gets the same sign
        // flip for the two internet-failure codes.
        rVal = GenericOSFunctions.eWeb_ConfirmSerialNumber( messageResponse( CollisionDetector.MessageNumber.PublisherID ),
                                                            sn );
        if( rVal == GenericOSFunctions.OSStatus.E_INET_ESELLERATE_FAILURE ||
            rVal == GenericOSFunctions.OSStatus.E_INET_CONNECTION_FAILURE )
        {
            rVal = (GenericOSFunctions.OSStatus)( -(long)rVal );
        }

        return rVal;
    }

    /// <summary>
    /// Sets Demo and returns its value, 6.
    /// </summary>
    public int withinRect()
    {
        _collisionStatus = collisionStatus.Demo;
        return ( int ) collisionStatus.Demo;
    }

    #endregion

    #region private data
    /// <summary>
    /// The prefix the EnginePath message is appended to.
    /// </summary>
    private string _appPath;
    List<string> _messages;
    /// <summary>
    /// Shared by every status method; each check overwrites it, so results depend on the order of
    /// calls.
    /// </summary>
    collisionStatus _collisionStatus;
    #endregion
}
