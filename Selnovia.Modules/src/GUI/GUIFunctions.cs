/*
 * Declares P/Invoke entry points into a native GUI library loaded from a fixed absolute path. One
 * pair creates and destroys the GUI application, and two Create/Update/Destroy groups manage a GL
 * viewer fed from an image pointer and a simple tele-op window. Each Create returns an IntPtr
 * handle that the matching Update and Destroy take back. The Dispose members only suppress
 * finalization, as the class holds no state.
 */
using System;
using System.Runtime.InteropServices;

namespace Selnovia.Modules.GUI
{
	public sealed class GUIFunctions : IDisposable
	{
		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", EntryPoint = "CreateGUIApplication")]
		public static extern void CreateGUIApplication();

		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", EntryPoint = "DestroyGUIApplication")]
        public static extern void DestroyGUIApplication();	
		
		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", CharSet = CharSet.Ansi, EntryPoint = "CreateGLViewer")]
		public static extern IntPtr CreateGLViewer(IntPtr image, string windowText);

		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", EntryPoint = "UpdateGLViewer")]
		public static extern void UpdateGLViewer(IntPtr viewer, IntPtr image);

		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", EntryPoint = "DestroyGLViewer")]
		public static extern void DestroyGLViewer(IntPtr viewer);

						
		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", CharSet = CharSet.Ansi, EntryPoint = "CreateSimpleTeleOp")]
		public static extern IntPtr CreateSimpleTeleOp(string windowText);

		/// <summary>
		/// The four bools are passed by ref so the native side can set them on each update.
		/// </summary>
		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", EntryPoint = "UpdateSimpleTeleOp")]
		public static extern void UpdateSimpleTeleOp(IntPtr teleOp, ref bool w, ref bool s, ref bool d, ref bool a);


		[DllImport("/Library/selnovia/Runtime/libQTGUI.dylib", EntryPoint = "DestroySimpleTeleOp")]
		public static extern void DestroySimpleTeleOp(IntPtr teleOp);
		public void Dispose()
		{
			this.Dispose(true);
		}

		private void Dispose(bool bDisposing)
		{
			if (bDisposing)
				GC.SuppressFinalize(this);
		}

		~GUIFunctions()
		{
			this.Dispose(false);
		}
	}
}
