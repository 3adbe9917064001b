using System;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// Static bindings to a native dylib loaded from a fixed absolute path. A missing file shows up as
/// DllNotFoundException on the first call, not at startup.
/// </summary>
public sealed class GenericOSFunctions
{
	private const string collisionLib = "/Library/selnovia/lib/collisionDetection.dylib";
	private const string clientLib = "/Library/selnovia/lib/collisionDetection.dylib";

	/// <summary>
	/// Zero and the positive codes report outcomes that are not failures. Some codes come in sign
	/// pairs, such as +6000 and -6000, so callers must test the sign and not just compare against
	/// zero.
	/// </summary>
	public enum OSStatus : long
	{
	// eWeb_ status codes
	E_SUCCESS = 0,
	FAILURE = -1,
	E_ONE_DAYS_LEEWAY = 1,
	
	// eWeb_ Set the local update archive.
	E_SDK_INSTALLED_ENGINE					= +2001,
	E_SDK_LATEST_ENGINE_ALREADY_INSTALLED	= +2000,
	E_SDK_CREATE_ENTRY_ERROR				= -2001,
	E_SDK_BAD_PARAMETER						= -2002,
	E_SDK_ENGINE_NOT_INSTALLED				= -2003,
	E_SDK_ENGINE_NOT_LOADED					= -2004,
	E_SDK_ENGINE_CORRUPTED					= -2005,
	E_SDK_OBJECT_NOT_FOUND					= -2007,
	E_SDK_ENGINE_BUSY						= -2008,
	E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_1_TIME	= -2011,
	E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_2_TIMES	= -2012,
	E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_3_TIMES	= -2013,
	E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_4_TIMES	= -2014,
	E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_5_TIMES	= -2015,
	E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_6_TIMES	= -2016,
	E_INSTALLENGINE_ANOTHER_ENGINE_RUNNING_7_TIMES	= -2017,

	// errors concering connections to the internet
	E_INET_CONNECTION_FAILURE				= -3001,
	E_INET_ESELLERATE_FAILURE				= -3002,
	E_INET_DOWNLOAD_ENGINE_FAILURE			= -3003,
	E_INET_ESTATE_NOT_FOUND					= -3004,

	// eWeb_ VALIDATION & ACTIVATION STATUS CODES
	E_VALIDATEACTIVATION_MACHINE_MATCH		= +5000,
	E_VALIDATEACTIVATION_SUCCESS			= +5001,
	E_VALIDATEACTIVATION_MACHINE_MISMATCH	= -5001,
	E_VALIDATEACTIVATION_OLD_ACTIVATION_KEY = -5002,
	E_ACTIVATION_MANUAL_CANCEL      		= -5005,

	// eWeb_ Status codes, activation.
	E_ACTIVATESN_UNKNOWN_ACTIVATION_KEY  	= -25000, // Should never happen unless error on a non-store activation site, such as PayPal.
	E_ACTIVATESN_UNKNOWN_SN              	= -25001, // Could only happen if the SN was deleted from the Store.
	E_ACTIVATESN_IMPROPER_USAGE          	= -25002, // Same publisher ID against different activation key on PC
	E_ACTIVATESN_BLACKLISTED_SN          	= -25003, // If the SN has been blacklisted for a refund.
	E_ACTIVATESN_INVALID_ORDER           	= -25004, // order may have been held or blacklisted
	E_ACTIVATESN_LIMIT_MET               	= -25005, // Sending an activation request for a SN that has reached it's limit.
	E_ACTIVATESN_NOT_UNIQUE              	= -25009, // server unable to complete given request - please try again
	E_ACTIVATESN_UNKNOWN_SERVER_ERROR    	= -25010, // An unexpected internal error occurred in the activation server.
	E_ACTIVATESN_FINALIZATION_ERROR      	= -25011, // app developer needs to contact eStore
	E_ACTIVATION_REQUEST_DENIED          	= -25012,
	E_ACTIVATESN_NO_SN_FROM_SERVER       	= -25013, // no SN on this machine
	E_ACTIVATESN_EXPIRED_SN				= -25014,
	E_ACTIVATESN_INACTIVE_SN			= -25015,

	// eWeb_ Status codes, confirmation.
	E_CONFIRMATION_NO_SUCH_SERIAL_NUMBER 	= -25001, // refers directly to "publisherID" and "serialNumber"
	E_CONFIRMATION_PUBLISHER_SN_MISMATCH 	= -25002, // Different SN-based key from what we know
	E_CONFIRMATION_BLACKLISTED_SERIAL_NUMBER = -25003, // If the SN has been blacklisted for a refund
	E_CONFIRMATION_INVALID_ORDER         	= -25004, // order may have been held or blacklisted
	E_CONFIRMATION_UNEXPECTED_FAILURE    	= -25010,

	// eWeb_ Status codes, deactivation.
	E_DEACTIVATION_NO_SUCH_SERIAL_NUMBER 	= -25001, // refers to SN specifically, not activation key or publisher id
	E_DEACTIVATION_BLACKLISTED_SERIAL_NUMBER = -25003, // already refunded or blacklisted
	E_DEACTIVATION_INVALID_ORDER         	= -25004, // already refunded or blacklisted
	E_DEACTIVATION_MISSING_ACTIVATION_KEY 	= -25006, // did not send-in an activation key
	E_DEACTIVATION_MACHINE_MISMATCH      	= -25007, // attempt to deactivate a machine other than the one being used
	E_DEACTIVATION_INVALID_ACTIVATION_KEY	= -25008, // This might happen if the activation key was tampered with.
	E_DEACTIVATION_NONUNIQUE_SERIAL_NUMBER	= -25009, // If the app developer set the unique constant to false and then tried to deactivate.
	E_DEACTIVATION_NO_SUCH_ACTIVATION_KEY	= -25010,
	E_DEACTIVATION_DEACTIVATION_LIMIT_MET	= -25011, // The number of permitted deactivations has been met for this SN, which means all further deactivations will be denied.


	// eWeb_ engine update status codes
	E_ENGINE_SKU_UPDATE_AVAILABLE			= +6000,
	E_ENGINE_SKU_NO_UPDATE_AVAILABLE		= -6000,
	E_ENGINE_INTERNAL_ERROR					= -6001,
	E_ENGINE_PURCHASE_NOTSUCCESSFUL			= -6002,

	// eWeb_ OS functionality error values
	E_OS_FUNCTIONALITY_UNSUPPORTED			= -7000
	}

	[DllImport(collisionLib)]
	public static extern bool eWeb_IsSystemCompatible();	

	/// <summary>
	/// resultData is passed as a raw pointer, and the native side fills the block it points to.
	/// </summary>
	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_Purchase([MarshalAs(UnmanagedType.LPStr)] string eSellerID, [MarshalAs(UnmanagedType.LPStr)] string skuRefNum, [MarshalAs(UnmanagedType.LPStr)] string previewID, [MarshalAs(UnmanagedType.LPStr)] string layoutCertificate, [MarshalAs(UnmanagedType.LPStr)] string trackingID,[MarshalAs(UnmanagedType.LPStr)] string affiliateID, [MarshalAs(UnmanagedType.LPStr)] string couponID, [MarshalAs(UnmanagedType.LPStr)] string activationID, [MarshalAs(UnmanagedType.LPStr)] string extraData, IntPtr resultData);

	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_CheckForUpdate([MarshalAs(UnmanagedType.LPStr)] string eSellerID, [MarshalAs(UnmanagedType.LPStr)] string skuRefNum, [MarshalAs(UnmanagedType.LPStr)] string previewID, [MarshalAs(UnmanagedType.LPStr)] string layoutCertificate, [MarshalAs(UnmanagedType.LPStr)] string trackingID, [MarshalAs(UnmanagedType.LPStr)] string affiliateID, [MarshalAs(UnmanagedType.LPStr)] string couponID, [MarshalAs(UnmanagedType.LPStr)] string activationID, [MarshalAs(UnmanagedType.LPStr)] string extraData, IntPtr resultData);

	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_SilentCheckForUpdate([MarshalAs(UnmanagedType.LPStr)] string eSellerID, [MarshalAs(UnmanagedType.LPStr)] string skuRefNum, [MarshalAs(UnmanagedType.LPStr)] string previewID, bool askToConnect,[MarshalAs(UnmanagedType.LPStr)] string trackingID);

	/// <summary>
	/// Entries with an EntryPoint bind to a differently named native export. Renaming the C# method
	/// is safe, but changing the EntryPoint string breaks the binding.
	/// </summary>
	[DllImport(collisionLib, EntryPoint="my_eWeb_ConfirmSerialNumber")]
	public static extern OSStatus eWeb_ConfirmSerialNumber([MarshalAs(UnmanagedType.LPStr)] string publisherID, [MarshalAs(UnmanagedType.LPStr)] string serialNumber);

	[DllImport(collisionLib, EntryPoint="my_eWeb_InstallEngineFromPath")]
	public static extern OSStatus eWeb_InstallEngineFromPath([MarshalAs(UnmanagedType.LPStr)] string path);

	// This function is only used to pre-allocate a block with enough space for the data
	[DllImport(collisionLib, EntryPoint="eWeb_NewPrefillData")]
	private static extern IntPtr internal_eWeb_NewPrefillData();

	[DllImport(collisionLib)]
	public static extern void eWeb_DisposePrefillData([MarshalAs(UnmanagedType.LPStr)] string pPrefillData);

	[DllImport(collisionLib)]
	public static extern void eWeb_DisposeResultData([MarshalAs(UnmanagedType.LPStr)] string pResultData);

	/// <summary>
	/// StringBuilder arguments are buffers the native code writes into. Set their capacity before
	/// the call so they can hold the longest value.
	/// </summary>
	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_AddPrefillData(StringBuilder pPrefillData, [MarshalAs(UnmanagedType.LPStr)] string pVarName, [MarshalAs(UnmanagedType.LPStr)] string pVarValue);
	
	/// <summary>
	/// pVarLength is a raw pointer the native side writes the length through. It must point to
	/// memory that stays valid for the whole call.
	/// </summary>
	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_GetResultDataValueLength(StringBuilder pResultData, StringBuilder pVarName, IntPtr pVarLength);
	
	/// <summary>
	/// The length argument is a ushort, so a buffer length above 65535 cannot be passed.
	/// </summary>
	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_GetResultDataValue([MarshalAs(UnmanagedType.LPStr)] string pResultData, StringBuilder pVarName, StringBuilder pVarValue, ushort pVarValueLen);
	
	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_IndexGetResultDataValue(StringBuilder pResultData, [MarshalAs(UnmanagedType.LPStr)] string pRecord, [MarshalAs(UnmanagedType.LPStr)] string pField, ushort pWhichIndex, StringBuilder pValue, ushort pValueLen);
	
	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_IndexGetResultDataValueLength(StringBuilder pResultData, [MarshalAs(UnmanagedType.LPStr)] string pRecord, [MarshalAs(UnmanagedType.LPStr)] string pField, ushort pWhichIndex, IntPtr pDataLength);
	
	/// <summary>
	/// Fills every StringBuilder for the order item at pWhichIndex. Each one needs its capacity set
	/// beforehand.
	/// </summary>
	[DllImport(collisionLib)]
	public static extern bool eWeb_GetOrderItemByIndex(StringBuilder pResultData, ushort pWhichIndex, StringBuilder pSkuRefNum, StringBuilder pRedirectSkuRefNum, StringBuilder pQuantity, StringBuilder pRegistrationName, StringBuilder pSerialNumber, StringBuilder pPromptedValue, StringBuilder pActivationID, StringBuilder pActivationKey, StringBuilder pDownloadURL);

	/// <summary>
	/// askToConnect is forwarded as it is. By default a bool marshals as a four-byte value.
	/// </summary>
	[DllImport(collisionLib, EntryPoint="my_eWeb_ActivateSerialNumber")]
	public static extern OSStatus eWeb_ActivateSerialNumber([MarshalAs(UnmanagedType.LPStr)] string publisherID, [MarshalAs(UnmanagedType.LPStr)] string activationID, [MarshalAs(UnmanagedType.LPStr)] string serialNumber, bool askToConnect);

	[DllImport(collisionLib, EntryPoint="my_eWeb_DeactivateSerialNumber")]
	public static extern OSStatus eWeb_DeactivateSerialNumber([MarshalAs(UnmanagedType.LPStr)] string publisherID, [MarshalAs(UnmanagedType.LPStr)] string activationID, [MarshalAs(UnmanagedType.LPStr)] string serialNumber);

	[DllImport(collisionLib, EntryPoint="my_eWeb_ValidateActivation")]
	public static extern OSStatus eWeb_ValidateActivation([MarshalAs(UnmanagedType.LPStr)] string publisherID, [MarshalAs(UnmanagedType.LPStr)] string activationID, [MarshalAs(UnmanagedType.LPStr)] string serialNumber);

	/// <summary>
	/// Returns an unsigned number rather than a status code, so it cannot report failure through
	/// OSStatus.
	/// </summary>
	[DllImport(collisionLib, EntryPoint="my_eWeb_DateActivation")]
	public static extern uint eWeb_DateActivation([MarshalAs(UnmanagedType.LPStr)] string publisherID, [MarshalAs(UnmanagedType.LPStr)] string activationID, [MarshalAs(UnmanagedType.LPStr)] string serialNumber);

	[DllImport(collisionLib)]
	public static extern OSStatus eWeb_ManualActivateSerialNumber([MarshalAs(UnmanagedType.LPStr)] string publisherID, [MarshalAs(UnmanagedType.LPStr)] string activationID, [MarshalAs(UnmanagedType.LPStr)] string serialNumber, [MarshalAs(UnmanagedType.LPStr)] string titlePreface, [MarshalAs(UnmanagedType.LPStr)] string otherOptions);

	[DllImport(collisionLib, EntryPoint="my_eWeb_Today")]
	public static extern uint eWeb_Today();

	/// <summary>
	/// Kept private and reached through the public wrappers below, which pass the arguments through
	/// unchanged.
	/// </summary>
	[DllImport(collisionLib, EntryPoint="my_eSellerate_ValidateSerialNumber")]
	private static extern short internal_my_eSellerate_ValidateSerialNumber([MarshalAs(UnmanagedType.LPStr)] string serialNumber, [MarshalAs(UnmanagedType.LPStr)] string nameBasedKey, [MarshalAs(UnmanagedType.LPStr)] string extraDataKey, [MarshalAs(UnmanagedType.LPStr)] string publisherKey);

	[DllImport(collisionLib, EntryPoint="my_eWeb_ValidateSerialNumber")]
	private static extern short internal_my_eWeb_ValidateSerialNumber([MarshalAs(UnmanagedType.LPStr)] string serialNumber, [MarshalAs(UnmanagedType.LPStr)] string nameBasedKey, [MarshalAs(UnmanagedType.LPStr)] string extraDataKey, [MarshalAs(UnmanagedType.LPStr)] string publisherKey);

	[DllImport(collisionLib, EntryPoint="my_eSellerate_Today")]
	public static extern short my_eSellerate_Today();

	[DllImport(collisionLib, EntryPoint="my_eSellerate_StandardizeSerialNumber")]
	public static extern void my_eSellerate_StandardizeSerialNumber([MarshalAs(UnmanagedType.LPStr)] string validatedSerialNumber, StringBuilder correctedSerialNumber);

	[DllImport(collisionLib, EntryPoint="my_eWeb_StandardizeSerialNumber")]
	public static extern void my_eWeb_StandardizeSerialNumber([MarshalAs(UnmanagedType.LPStr)] string validatedSerialNumber, StringBuilder correctedSerialNumber);

	public static string eWeb_NewPrefillData()
	{
		IntPtr res = internal_eWeb_NewPrefillData();
		return (string)(Marshal.PtrToStructure(res, typeof(string)));
	}

	public static short my_eSellerate_ValidateSerialNumber(string serialNumber, string nameBasedKey, string extraDataKey, string publisherKey)
	{
		return internal_my_eSellerate_ValidateSerialNumber(serialNumber, nameBasedKey, extraDataKey, publisherKey);
	}

	public static short my_eWeb_ValidateSerialNumber(string serialNumber, string nameBasedKey, string extraDataKey, string publisherKey)
	{
		return internal_my_eWeb_ValidateSerialNumber(serialNumber, nameBasedKey, extraDataKey, publisherKey);
	}
}
