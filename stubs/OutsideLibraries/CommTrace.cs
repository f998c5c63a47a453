// Stand-in for the outside library CommTrace: the trace goes to standard output.
using System;

namespace CommTrace
{
    public static class ComTrace
    {
        public static void WriteLine(string line)
        {
            Console.WriteLine(line);
        }
    }
}
