// Stand-in for the Lorrolor platform: the log (written to standard error).
using System;

namespace Lorrolor.Logging
{
    public class Log
    {
        public static Log Default { get; } = new Log();

        public void Error(string message, Exception ex)
        {
            Console.Error.WriteLine("[error] " + message + (ex == null ? "" : Environment.NewLine + ex));
        }

        public void Info(string message)
        {
            Console.Error.WriteLine("[info] " + message);
        }
    }
}
