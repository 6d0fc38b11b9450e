using System.IO;
using System.Reflection;

namespace MobileAgentPortal
{
    /// <summary>
    /// Opens resources embedded in the app's assembly by their full name.
    /// </summary>
    public static class ResourceLoader
    {
        public static Stream GetEmbeddedResourceStream(Assembly assembly, string resourceName)
        {
            Stream stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
                throw new FileNotFoundException("Embedded resource not found: " + resourceName);
            return stream;
        }
    }
}
