/*
 * Runs one client session against the application server from the command line and needs at least
 * five arguments. It connects to HOST and PORT, logs in with USER and PASSWORD, prints the result,
 * and stops unless the result is 0. It then uses the same client through its Midas.IAppServer
 * view. It sends the remaining arguments to PROVIDER as UTF-8 records joined by newlines, reads
 * back and prints that provider's records, the provider names and the server date, and disposes
 * the client.
 */
using System;
using System.Linq;
using System.Text;

using ServiceClient;

namespace Example
{
    /// <summary>
    /// Does the client program's part: Example HOST PORT USER PASSWORD PROVIDER RECORD...
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            AppServerClient client = new AppServerClient();
            client.Set_Appserver(args[0], args[1]);

            object loginOut;
            string error;
            int login = client.ProgramLogin(new object[] { args[2], args[3] }, out loginOut, out error);
            Console.WriteLine("Login: " + login + " " + error);
            if (login != 0)
                return;

            Midas.IAppServer server = client;
            string provider = args[4];
            int errorCount;
            object ownerData = null;
            server.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes(string.Join("\n", args.Skip(5))), -1, out errorCount, ref ownerData);

            int recsOut;
            object prms = DBNull.Value;
            // Count -1 and empty command text ask for every record of the provider; the answer is
            // expected to be a UTF-8 byte array.
            object packet = server.AS_GetRecords(provider, -1, out recsOut, 0, "", ref prms, ref ownerData);
            Console.WriteLine("Records: " + recsOut);
            Console.WriteLine(Encoding.UTF8.GetString((byte[])packet));
            Console.WriteLine("Providers: " + server.AS_GetProviderNames());

            Console.WriteLine("Server date: " + client.BuscarFechaServidor());
            client.Dispose();
        }
    }
}
