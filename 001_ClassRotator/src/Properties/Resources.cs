namespace ClassRotator.Properties
{
    using System.Drawing;

    /// <summary>
    /// The control's embedded images. g4160 is a blank placeholder for the missing compass art.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap g4160
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("ClassRotator.Properties.g4160.png")); }
        }
    }
}
