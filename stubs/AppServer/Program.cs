// Stand-in for the application server, a whole business server that can't be had here. It hosts
// the project's contract over net.tcp and answers from what it receives: a login per session, one
// store of text records for all sessions, and plain rules for the other operations. It runs no SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;

using ServiceClient.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        /// <summary>
        /// Hosts the stand-in at net.tcp://localhost:{port}/IAppServerService and returns the open host.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IAppServerService");
            host.Open();
            return host;
        }

        /// <summary>
        /// mono AppServer.exe PORT: listens until the process is ended.
        /// </summary>
        public static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("AppServer listening at net.tcp://localhost:" + args[0] + "/IAppServerService");
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// One instance per session; the records are shared by all sessions while the process lives.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        private static readonly Dictionary<string, List<string>> records = new Dictionary<string, List<string>>();

        private string user;
        private object company;

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = Convert.ToString(pDataIN[0]);
            if (name == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pDataOUT = new object[0];
                pStError = "User and password are both required";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        /// <summary>
        /// The records of a provider, made empty on first use; callers hold the store's lock.
        /// </summary>
        private List<string> Records(string provider)
        {
            RequireLogin();
            List<string> list;
            if (!records.TryGetValue(provider, out list))
            {
                list = new List<string>();
                records[provider] = list;
            }
            return list;
        }

        private void RequireLogin()
        {
            if (user == null)
                throw new FaultException("No session is open: log in first");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (records)
            {
                Records(ProviderName).AddRange(Encoding.UTF8.GetString((byte[])Delta)
                    .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            string[] found;
            lock (records)
            {
                found = Records(ProviderName).Where(r => r.Contains(CommandText)).ToArray();
            }
            if (Count != -1)
                found = found.Take(Count).ToArray();
            RecsOut = found.Length;
            return Encoding.UTF8.GetBytes(string.Join("\n", found));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            RequireLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            RequireLogin();
            lock (records)
            {
                return string.Join(",", records.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (records)
            {
                return Records(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (records)
            {
                return Records(ProviderName)[Convert.ToInt32(Row)];
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (records)
            {
                Params = Records(ProviderName).RemoveAll(r => r.Contains(CommandText));
            }
        }

        public DateTime BuscarFechaServidor()
        {
            RequireLogin();
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            RequireLogin();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = pArrPrograma.Select(p => (object)(pStCodUsua + "/" + p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            RequireLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            RequireLogin();
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            RequireLogin();
            if (Convert.ToString(pDataIN[0]) == "")
            {
                pDataOUT = new object[0];
                pStError = "The SQL statement is empty";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }
    }
}
