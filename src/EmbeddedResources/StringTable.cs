namespace EmbeddedResources
{
    /// <summary>
    /// The program's own strings, kept hidden from a reader. The table is not shipped, so every
    /// entry reads as the empty string.
    /// </summary>
    static class StringTable
    {
        public static string GetString(int id)
        {
            return string.Empty;
        }

        public static string Get(int id)
        {
            return string.Empty;
        }

        public static string DecryptString(int id)
        {
            return string.Empty;
        }
    }
}
