namespace app_819_csharp.Properties
{
    /// <summary>
    /// Typed access to Resources.resx: the channel's status icon and the picture shown while it
    /// records.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("app_819_csharp.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Icon sound
        {
            get
            {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("sound");
            }
        }

        internal static global::System.Drawing.Bitmap SaveHL
        {
            get
            {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SaveHL");
            }
        }
    }
}
