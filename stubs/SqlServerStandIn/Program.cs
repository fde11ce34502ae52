// Stand-in for a SQL Server (none runs here): listens on a loopback port, answers System.Data.SqlClient over TDS 7.4
// and hands each statement on to MariaDB through MySql.Data (see TdsSession).
// Usage: mono SqlServerStandIn.exe [--port 1433] [--mysql-host HOST] [--mysql-port 3306]
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 1433;
            string mysqlHost = Environment.GetEnvironmentVariable("PELSATEC_DB_HOST") ?? "localhost";
            uint mysqlPort = 3306;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--mysql-host") mysqlHost = args[i + 1];
                else if (args[i] == "--mysql-port") mysqlPort = uint.Parse(args[i + 1]);
                else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", MariaDB at " + mysqlHost + ":" + mysqlPort);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var session = new TdsSession(client, mysqlHost, mysqlPort);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }
}
