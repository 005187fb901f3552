/*
 * Extensions that call IStreamFinder.FindStream with the access fixed to StreamAccess.Read or
 * StreamAccess.Write, so callers pass only a path.
 */
using System.IO;

namespace Telsatix.GameLibrary

{
    public static class StreamFinderExtensionMethods
    {
        public static Stream FindInputStream(this IStreamFinder finder, string path)
        {
            return finder.FindStream(path, StreamAccess.Read);
        }

        public static Stream FindOutputStream(this IStreamFinder finder, string path)
        {
            return finder.FindStream(path, StreamAccess.Write);
        }
    }
}
