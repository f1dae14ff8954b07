using System.Drawing;
using System.Resources;

namespace FSRadio.Properties
{
    /// <summary>
    /// The program's pictures. Their artwork is not in the repository, so each is a blank 16 × 16
    /// image, a new one on every read.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Looks a picture up by its name; null for a name that is not one of them.
        /// </summary>
        internal static ResourceManager ResourceManager { get; } = new PropertyResourceManager();

        internal static Bitmap pin => Blank();
        internal static Bitmap reset => Blank();
        internal static Bitmap plus => Blank();
        internal static Bitmap minus => Blank();
        internal static Bitmap search => Blank();
        internal static Bitmap settings1 => Blank();
        internal static Bitmap blank => Blank();
        internal static Bitmap target => Blank();
        internal static Bitmap weather => Blank();
        internal static Bitmap expand => Blank();
        internal static Bitmap collapse => Blank();
        internal static Bitmap checkbox => Blank();
        internal static Bitmap checkbox_checked => Blank();
        internal static Bitmap radiobutton => Blank();
        internal static Bitmap radiobutton_checked => Blank();
        internal static Bitmap airplane_heavy => Blank();
        internal static Bitmap airplane_jet => Blank();
        internal static Bitmap airplane_sm => Blank();
        internal static Bitmap balloon => Blank();
        internal static Bitmap boat => Blank();
        internal static Bitmap car => Blank();
        internal static Bitmap helocopter => Blank();
        internal static Bitmap rocket => Blank();
        internal static Bitmap sailplane => Blank();
        /// <summary>
        /// The busy animation (a GIF).
        /// </summary>
        internal static Bitmap Spinner => Blank();
        /// <summary>
        /// The logo.
        /// </summary>
        internal static Bitmap FSRadio2 => Blank();

        private static Bitmap Blank() => new Bitmap(16, 16);

        private class PropertyResourceManager : ResourceManager
        {
            public override object GetObject(string name) => typeof(Resources).GetProperty(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)?.GetValue(null);
        }
    }
}
