// Stand-in for SQL Server (stubs/SqlServer): a console program that listens on loopback, speaks as
// much TDS 7.4 as Suporte GIS and NorviTro send through System.Data.SqlClient, and hands each
// statement to SQLite (one file per database in the data folder).
// Usage: SqlServerStandIn --data DIR [--seed seed.sql] [--port 1433]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null, seed = null;
            int port = 1433;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            if (data == null)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn --data DIR [--seed seed.sql] [--port 1433]");
                return 2;
            }
            Directory.CreateDirectory(data);
            new Engine(data, "master", true).Dispose();

            if (seed != null && !LoadSeed(data, seed))
                return 1;

            foreach (IPAddress address in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
            {
                TcpListener listener = new TcpListener(address, port);
                try { listener.Start(); }
                catch (SocketException e) when (address.Equals(IPAddress.IPv6Loopback))
                {
                    Console.Error.WriteLine("[::1] not available: " + e.Message);
                    continue;
                }
                new Thread(() => Accept(listener, data)) { IsBackground = false }.Start();
            }
            Console.WriteLine("SQL Server stand-in listening on port {0}, data in {1}", port, Path.GetFullPath(data));
            return 0;
        }

        private static void Accept(TcpListener listener, string data)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new TdsSession(client, data).Run()) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Runs a T-SQL script whose batches are separated by GO lines, as sqlcmd would.
        /// </summary>
        public static bool LoadSeed(string data, string seedFile)
        {
            using (Engine engine = new Engine(data, "master", false))
            {
                foreach (string batch in Engine.SplitGo(File.ReadAllText(seedFile)))
                {
                    TokenWriter w = new TokenWriter();
                    if (!engine.ExecuteBatch(batch, null, w, false))
                    {
                        Console.Error.WriteLine("seed: " + engine.LastError);
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
