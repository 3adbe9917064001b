/*
 * Shows images from input 0 in a GL viewer window, updating at most once per _scanRate seconds.
 * The constructor starts the GUI application, and the viewer is created from the first image with
 * a non-zero IplImagePtr. Later images update that viewer, and cleanUp destroys the viewer and
 * then the application.
 */
using System;
using Selnovia;

namespace Selnovia.Modules
{
    namespace GUI
    {
        public class DebugImageOut : SlotModule
        {
            
            
            double _scanRate = .02;
            double _previousScanTime;
            String _windowName = "NULL";
            IntPtr _glViewer = IntPtr.Zero;
            Image image;
            
            public DebugImageOut()
            {
                _type = "CVDebugImageOutDisplay";
                
                addInput();
            
                // DateTime ticks are 100 ns units, so multiplying by .0000001 gives seconds; the
                // .02 rate means at most one update per 20 ms.
                _previousScanTime = DateTime.Now.Ticks*.0000001;
		        
                GUIFunctions.CreateGUIApplication();
            }
            ~DebugImageOut()
            {
            }
            public override void activate()
            {
                // Math.Abs makes the test work even if the clock moves backwards.
                if(Math.Abs(_previousScanTime - DateTime.Now.Ticks*.0000001) >= _scanRate)
		        {
			        _previousScanTime = DateTime.Now.Ticks*.0000001;
			        if (_input[0] != null) 
			        {
				        _data = readInput (0, true);
				        if (_data != null) 
				        {
                            image = _data as Image;
					        // The viewer needs a real image pointer, so it is not created until an
					        // image with one arrives.
					        if(_glViewer == IntPtr.Zero && image.IplImagePtr != IntPtr.Zero)
					        {
    		                    _glViewer = GUIFunctions.CreateGLViewer(image.IplImagePtr,_windowName);
					        }
					        if(_glViewer != IntPtr.Zero)
					        {
					            GUIFunctions.UpdateGLViewer(_glViewer, image.IplImagePtr);
					        }
				        }
			        }
		        }
            }
            
            public override void cleanUp()
            {
    	        GUIFunctions.DestroyGLViewer(_glViewer);
    	        GUIFunctions.DestroyGUIApplication();
            }
            public void configure(string windowName, int ID)
            {
            	_ID = ID;
                // Passing "NULL" keeps the default window name.
                if(windowName == "NULL")
    	        {
    	        }
    	        else
    	        {
    		        _windowName = windowName;
    	        }
            }
        }
    }
}
