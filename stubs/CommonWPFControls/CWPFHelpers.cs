// Replaces part of the maker's CommonWPFControls library: the error box, the screen's work area
// and the zoom factor of the application.
using System;
using System.Windows;

namespace IXRIRIO.CommonWPFControls
{
    public static class CHandledExceptionDlg
    {
        public static void show(Exception a_exception)
        {
            MessageBox.Show(a_exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public static class CScreenSizeHelper
    {
        public static Rect getClientRect(Window a_window)
        {
            return SystemParameters.WorkArea;
        }
    }

    public class CZoomFactor
    {
        public static CZoomFactor globalZoomFactor { get; } = new CZoomFactor();

        public double zoomFactor { get { return 1.0; } }
    }
}
