// Replaces part of the maker's CommonWPFControls library: images loaded from files.
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXRIRIO.CommonWPFControls
{
    public static class CIconManager
    {
        /// <summary>
        /// The image a_strFile in a_strDirectory, frozen so that other threads can use it; null for
        /// an empty name.
        /// </summary>
        public static ImageSource getImage(string a_strFile, string a_strDirectory)
        {
            if (string.IsNullOrEmpty(a_strFile))
                return null;
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(Path.GetFullPath(Path.Combine(a_strDirectory, a_strFile)));
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
