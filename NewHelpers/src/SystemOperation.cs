using System;
using System.IO;

namespace NewHelpers
{
    public static class SystemOperation
    {
        /// <summary>
        /// True when the file opens with the given access; never throws.
        /// </summary>
        public static bool IsFileAccessAvailable(string path, FileAccess access)
        {
            try
            {
                using (new FileStream(path, FileMode.Open, access, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
