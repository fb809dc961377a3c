/*
 * Returns the application's base directory with backslash separators and exactly one trailing
 * backslash.
 */
using System;

namespace update
{
    public class Utils
    {
        public static string GetCurrentDirectory()
        {
            string currentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            currentDirectory = currentDirectory.Replace("/", "\\").TrimEnd(new char[] { '\\' }) + "\\";
            return currentDirectory;
        }
    }
}
