// Stand-in for the display monitor (a device, not rebuilt): console start of Monitor.
// Usage: MonitorStandIn [user password]; runs until it is stopped.
using System;
using System.Threading;

namespace StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            Monitor monitor = new Monitor();
            if (args.Length >= 2)
            {
                monitor.UserName = args[0];
                monitor.Password = args[1];
            }
            monitor.Start();
            Console.WriteLine("Monitor stand-in on 127.0.0.1: ASCII {0}, binary {1}, search UDP {2}", monitor.AsciiPort, monitor.BinaryPort, Monitor.SearchPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
