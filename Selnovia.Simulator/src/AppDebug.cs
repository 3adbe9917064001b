/*
 * Writes lines to AppDebug.txt in the working directory, replacing any earlier file; call close to
 * flush.
 */
using System;
using System.IO;


public class AppDebug
{
	private TextWriter tw;
	
	public AppDebug()
	{
		tw = new StreamWriter("AppDebug.txt");
	}
	
	public void write(String strIn)
	{
		tw.WriteLine( strIn );
	}
	
	public void close()
	{
		tw.Close();   
	}
}
