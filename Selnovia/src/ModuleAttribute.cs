using System;

namespace Selnovia
{
	/// <summary>
	/// Marks a class as a module; no setter exists, so every value stays at its empty default.
	/// </summary>
	[System.AttributeUsage(AttributeTargets.Class)]
	public class ModuleAttribute : System.Attribute
	{  		
		private string className;	//name of the class (includes namespace name)
		private string moduleName;		//name of the module in designer
		private string typeName;		//name of the type class
		private string namespaceName;	//name of the namespace
		private string libraryName;	//name of the library class is in
		private string templateName;	//name of template file
		private string fileGenName;	//name of XML file to generate

		public ModuleAttribute() 
		{      
			className = "";     
			moduleName = "";
			typeName = "";
			namespaceName = "";
			libraryName = "";
			templateName = "";
			fileGenName = "";
		}  
		
		/// <summary>
		/// Returns the class name including the namespace.
		/// </summary>
		public string Class
		{
			get{return className;}
		}


		public string ModuleName
		{
			get{return moduleName;}
		}

		public string Type
		{
			get{return typeName;}
		}

		public string Namespace
		{
			get{return namespaceName;}	
		}

		public string Library
		{
			get{return libraryName;}
		}

		public string Template
		{
			get{return templateName;}
		}

		public string FileGen
		{
			get{return fileGenName;}
		}

	}
}
