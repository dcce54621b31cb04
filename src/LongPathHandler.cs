/*
 * Adds the \\?\ prefix, which lets Windows file APIs accept paths beyond the classic 260-character
 * limit. A network share path \\server\share\... takes the \\?\UNC\server\share\... form instead.
 */
using System;
using System.IO;

namespace CommonAPI
{
    public class LongPathHandler
    {
        private const string LongPathPrefix = @"\\?\";
        private const string UncLongPathPrefix = @"\\?\UNC\";


        /// <summary>
        /// Prefixes the caller's variable in place when it is longer than 260 characters; the
        /// folder variant below does the same.
        /// </summary>
        public void HandleLongFilePath(ref string path)
        {
            try
            {
                if (path.Length > PathHelper.MaxPath)
                {
                    path = AddLongPathPrefix(path);
                }
            }
            catch (Exception ex) {


            }

        }
        public void HandleLongFolderPath(ref string path)
        {
            try
            {
                if (path.Length > PathHelper.MaxPath)
                {
                    path = AddLongPathPrefix(path);
                }
            }
            catch (Exception ex)
            {


            }

        }

        /// <summary>
        /// Returns blank or relative paths unchanged. Otherwise it returns the normalized full
        /// path, prefixed when it is 260 characters or longer and not already prefixed. For
        /// example, "C:\a\..\b" becomes "C:\b", and a 300-character rooted path becomes "\\?\"
        /// followed by that path.
        /// </summary>
        public static string EnsureLongPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return path;

            // If it's not a rooted path, we can't convert it to a fully-qualified path.
            if (!Path.IsPathRooted(path))
                return path;

            // Normalize to get full path
            string fullPath = Path.GetFullPath(path);

            // If too long and doesn't already start with \\?\
            if (fullPath.Length >= PathHelper.MaxPath && !fullPath.StartsWith(LongPathPrefix))
            {
                return AddLongPathPrefix(fullPath);
            }

            return fullPath;
        }

        private static string AddLongPathPrefix(string path)
        {
            if (path.StartsWith(@"\\") && !path.StartsWith(LongPathPrefix))
                return UncLongPathPrefix + path.Substring(2);
            return LongPathPrefix + path;
        }



    }
}
