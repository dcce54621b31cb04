/*
 * Formats a byte count in the largest unit, up to PB, that keeps the value at 1 or more, with at
 * most two decimals. For example, 1536 gives "1.5 KB" and 1023 gives "1023 B".
 */
namespace CommonAPI
{
    public static class SizeConverter
    {
        public static string FormatBytes(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB", "PB" };
            double len = bytes;
            int order = 0;

            while (len >= 1024 && order < units.Length - 1)
            {
                order++;
                len = len / 1024;
            }

            return $"{len:0.##} {units[order]}";
        }
    }


}
