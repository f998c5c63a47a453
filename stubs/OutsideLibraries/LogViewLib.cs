// Stand-in for the outside library LogViewLib: the log goes to standard error.
using System;

namespace LogViewLib
{
    public static class LogView
    {
        public static void MessagerLogView(int level, string message, string source)
        {
            Console.Error.WriteLine(String.Format("[{0}] {1}: {2}", level, source, message));
        }
    }
}
