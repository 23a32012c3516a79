using System.IO;

namespace HotKeys_Manager.Properties
{
    /// <summary>
    /// The resources that the build embeds in the program.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The bytes of the default template, Properties\Default.qmp.
        /// </summary>
        internal static byte[] Default
        {
            get
            {
                using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("HotKeys_Manager.Properties.Default.qmp"))
                using (MemoryStream bytes = new MemoryStream())
                {
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }
    }
}
