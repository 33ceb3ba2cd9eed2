/*
 * Supplies the installer window's icon and the images the screens show. The icon is read once from
 * an embedded manifest resource and cached in s_icon. Each bitmap property instead builds a new
 * empty bitmap of a fixed pixel size on every read, so each caller gets its own instance.
 */
using System;
using System.Drawing;

namespace Intuit.Tax.Installers.Setup.Properties
{
    /// <summary>
    /// The installer's art: blank placeholders of the sizes the screens show them at.
    /// </summary>
    internal static class Resources
    {
        private static Icon s_icon;

        /// <summary>
        /// A fresh bitmap per call; the sizes are the pixel sizes the screens lay the images out
        /// at.
        /// </summary>
        private static Bitmap Blank(int width, int height)
        {
            return new Bitmap(width, height);
        }

        internal static Icon ApplicationIcon
        {
            get
            {
                // Built on first read and kept for the rest of the run. The resource name must
                // match the embedded file's full manifest name.
                if (s_icon == null)
                {
                    s_icon = new Icon(typeof(Resources).Assembly.GetManifestResourceStream("Intuit.Tax.Installers.Setup.Properties.ApplicationIcon.ico"));
                }
                return s_icon;
            }
        }

        internal static Bitmap DeluxeFlavor { get { return Blank(294, 219); } }

        internal static Bitmap StateFlavor { get { return Blank(294, 219); } }

        internal static Bitmap EasyStartFlavor { get { return Blank(294, 219); } }

        internal static Bitmap BasicFlavor { get { return Blank(294, 219); } }

        internal static Bitmap HomeAndBizFlavor { get { return Blank(294, 219); } }

        internal static Bitmap BusinessFlavor { get { return Blank(294, 219); } }

        internal static Bitmap PremierFlavor { get { return Blank(294, 219); } }

        internal static Bitmap FBrowserClosedButton { get { return Blank(24, 24); } }

        internal static Bitmap FBrowserOpenButton { get { return Blank(24, 24); } }

        internal static Bitmap Harddisk { get { return Blank(36, 36); } }

        internal static Bitmap LoadingAnimation { get { return Blank(50, 50); } }
    }
}
