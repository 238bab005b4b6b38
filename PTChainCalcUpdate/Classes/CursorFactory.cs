/*
 * Builds a WPF cursor from an animated cursor file embedded as an application resource.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

namespace PTChainCalcUpdate.Classes
{
    class CursorFactory
    {
        public static Cursor InitWorkingAniCursor()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new System.Uri("pack://application:,,,/PTChainCalcUpdate;component/Resources/Working.ani", System.UriKind.Absolute));
            // The cast requires the resource stream to be an UnmanagedMemoryStream.
            UnmanagedMemoryStream ums = (UnmanagedMemoryStream)sri.Stream;
            Cursor cur = new Cursor(ums);
            return cur;
        }
    }
}
