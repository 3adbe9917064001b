/*
 * Marks a field as an input; Name is always "Input", and Index is settable and defaults to 0.
 */
using System;

namespace Selnovia
{
	[System.AttributeUsage(AttributeTargets.Field)]
	public class InputAttribute : System.Attribute
	{  		
		private string name;
		private int index;

		public InputAttribute() 
		{      
			name = "Input";     
			index = 0;		
		}  
		
		public     int Index 
		{       
			get { return index; }       
			set { index = value; }  
		}

		public string Name
		{
			get{return name;}
		}
	}
}
