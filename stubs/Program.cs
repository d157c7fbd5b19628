// SQL Server stand-in (a host's stand-in, not part of the library): listens on 127.0.0.1 and hands
// every statement to SQLite. Usage: SqlServerStub PORT DATA_FOLDER
namespace SqlServerStub
{
    using System;
    using System.Threading;

    internal static class Program
    {
        private static void Main(string[] args)
        {
            var server = new TdsServer(int.Parse(args[0]), args[1]);
            Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{server.Port}, data in {args[1]}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
