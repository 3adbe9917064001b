/*
 * Marks a field as an output named "Output", with a public index field starting at 0.
 */
using System;

namespace Selnovia
{
	[System.AttributeUsage(AttributeTargets.Field)]
	public class OutputAttribute : System.Attribute
	{  		
		private string name;
		public int index;

		public OutputAttribute() 
		{      
			name = "Output";     
			index = 0;		
		}  

		public string Name
		{
			get{return name;}
		}
	}
}
