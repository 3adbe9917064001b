/*
 * Plain record describing a robot: name, type, program path, scene object, position, rotation and
 * colour index. Setting Code also derives CodeName, the last path segment, using the platform's
 * separator.
 */
using UnityEngine;
using System;

public class RobotData 
{
	private string name;
	private RobotType type;
	private string code;
	private string codeName;
	public GameObject obj;
	public float x;
	public float y;
	public float z;
	public Quaternion rotation;
	/// <summary>
	/// A colour index whose use is outside this class.
	/// </summary>
	public int colour;
	public PlatformID platformID;
	
	public RobotData ()
	{
		name = "";
		type = RobotType.Other;
		code = "";
		obj = null;
		x = 0.0f;
		y = 0.0f;
		z = 0.0f;
		rotation = Quaternion.identity;
		colour = 0;
		OperatingSystem os = Environment.OSVersion;
		// Picks the path separator that the Code setter uses.
		platformID = os.Platform;
	}
	
	/// <summary>
	/// The copy leaves codeName at its default, so CodeName is null until Code is set again.
	/// </summary>
	public RobotData(RobotData robotIn)
	{
		// Copies each field except codeName. The scene object is shared by reference.
		platformID = robotIn.platformID;
		name = robotIn.name;
		type = robotIn.type;
		code = robotIn.code;
		obj = robotIn.obj;
		x = robotIn.x;
		y = robotIn.y;
		z = robotIn.z;
		rotation = robotIn.rotation;
		colour = robotIn.colour;
	}

	public string Name {
		get {return name; }
		set {name = value;}
	}
	
	public RobotType Type {
		get {return type; }
		set {type = value;}
	}
	
	public string Code {
		get {return code; }
		set {
			code = value;
			if(platformID == PlatformID.Unix) {
				// Example: "a/b/prog" gives index 4 and CodeName "prog". With no separator,
				// LastIndexOf returns -1, index becomes 0 and CodeName is the whole string.
				// Setting null throws.
				int index = code.LastIndexOf("/")+1; 
				codeName = code.Substring(index, (code.Length - index));
			}
			else {
				int index = code.LastIndexOf("\\")+1; 
				codeName = code.Substring(index, (code.Length - index));
			}
    }
	}
	
	public string CodeName {
		// Read-only; it changes only through Code.
		get {return codeName; }
	}
}
