// Starts the stand-in for GALNORA's OTP backend:
//   dotnet run --project stubs/SeedServer -- [registrations.json] [prefix]   (default prefix http://localhost:5080/seed/)
using System;
using System.IO;

namespace SeedServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string registrationsFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "registrations.json");
            string prefix = args.Length > 1 ? args[1] : "http://localhost:5080/seed/";

            using (Server server = new Server(registrationsFile, prefix))
            {
                Console.WriteLine("SeedServer answering on " + prefix + " from " + registrationsFile);
                server.Serve();
            }
        }
    }
}
