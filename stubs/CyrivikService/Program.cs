// Stand-in for the Cyrivik web service and its S3 storage, as a console program:
//   CyrivikService [PORT [SEED]]   (default port 8090, the API core's default settings; default
//   seed: seed.json beside the program). It runs until the process is stopped.
using System;
using System.IO;
using System.Threading;

namespace CyrivikService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int Port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string Seed = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            new Service(File.ReadAllText(Seed)).Start(Port);
            Console.WriteLine("Cyrivik stand-in service listening on http://localhost:{0}/ (seed {1})", Port, Seed);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
