/*
 * Builds a WPF Cursor from the animated cursor file Working.ani, embedded as a resource in the
 * PTChainCalc assembly and read through a pack URI and Application.GetResourceStream. Each call
 * returns a new cursor.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.IO;

namespace PTChainCalc.Classes
{
    class CursorFactory
    {
        public static System.Windows.Input.Cursor InitWorkingAniCursor()
        {
            Uri cursorFileUri = new Uri("pack://application:,,,/PTChainCalc;component/Resources/Working.ani", UriKind.Absolute);
            System.Windows.Resources.StreamResourceInfo info = Application.GetResourceStream(cursorFileUri);
            System.IO.UnmanagedMemoryStream stream = (UnmanagedMemoryStream)info.Stream;
            System.Windows.Input.Cursor aniCursor = new Cursor(stream);
            return aniCursor;
        }
    }
}
