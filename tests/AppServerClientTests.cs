/*
 * Drives AppServerClient against an AppServer host that each test opens in its own class instance
 * and that Dispose aborts. Helpers connect, log in and pack records as UTF-8 lines joined by
 * newlines. The tests check what the client converts: DBNull and null arguments, null results,
 * server faults and closed channels turned into COMException, and which calls are sent again after
 * a session drop. The record store is static and outlives every host in the process, so each test
 * writes under its own provider name.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;

using ServiceClient;
using Xunit;

namespace ServiceClient.Tests
{
    /// <summary>
    /// Drives AppServerClient as the client program does, against the stand-in application server
    /// hosted in this process on a free localhost port.
    /// </summary>
    public class AppServerClientTests : IDisposable
    {
        private readonly string port;
        private ServiceHost host;

        public AppServerClientTests()
        {
            // Port 0 makes the system pick a free loopback port. The listener is stopped before
            // the host opens so that the host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            host = AppServer.Program.Open(int.Parse(port));
        }

        public void Dispose()
        {
            // Abort ends the host at once without waiting for open sessions to close.
            if (host != null)
                host.Abort();
        }

        /// <summary>
        /// Closes the host and opens a new one on the same address, which drops every session.
        /// </summary>
        private void DropSessions()
        {
            // Existing clients keep the same address but lose their server session, because the
            // new host has new per-session instances with no logged-in user.
            host.Close();
            host = AppServer.Program.Open(int.Parse(port));
        }

        private AppServerClient Connect()
        {
            AppServerClient client = new AppServerClient();
            client.Set_Appserver("localhost", port);
            return client;
        }

        private AppServerClient LogIn(string user)
        {
            AppServerClient client = Connect();
            object dataOut;
            string error;
            // The login must succeed here so that a later failure cannot come from the login.
            Assert.Equal(0, client.ProgramLogin(new object[] { user, "secret" }, out dataOut, out error));
            return client;
        }

        private static object Packet(params string[] lines)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", lines));
        }

        private static void Apply(Midas.IAppServer server, string provider, params string[] lines)
        {
            int errors;
            object owner = null;
            server.AS_ApplyUpdates(provider, Packet(lines), -1, out errors, ref owner);
        }

        private static string Read(Midas.IAppServer server, string provider, string commandText)
        {
            int recsOut;
            object prms = DBNull.Value;
            object owner = null;
            return Encoding.UTF8.GetString((byte[])server.AS_GetRecords(provider, -1, out recsOut, 0, commandText, ref prms, ref owner));
        }

        [Fact]
        public void Dispose_does_nothing_before_Set_Appserver()
        {
            // Disposing a client that never got a channel must not throw.
            new AppServerClient().Dispose();
        }

        [Fact]
        public void ProgramLogin_answers_the_user_or_the_servers_error()
        {
            AppServerClient client = Connect();
            object dataOut;
            string error;

            // An empty password makes the server return 1 with an error naming the password.
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Contains("password", error);

            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_GetRecords_sends_DBNull_params_and_null_text_and_hands_back_empty_params()
        {
            Midas.IAppServer server = LogIn("ana");
            object owner = null;
            Apply(server, "read", "r1", "r2", "r3");

            int recsOut;
            object prms = DBNull.Value;
            // Count 2 keeps the first two of r1, r2 and r3. A null command text still matches
            // every record, and the params come back as an empty string.
            object data = server.AS_GetRecords("read", 2, out recsOut, 0, null, ref prms, ref owner);

            Assert.Equal(2, recsOut);
            Assert.Equal("r1\nr2", Encoding.UTF8.GetString((byte[])data));
            Assert.Equal("", prms);
        }

        [Fact]
        public void AS_ApplyUpdates_turns_the_servers_null_into_DBNull_and_stores_the_records()
        {
            Midas.IAppServer server = LogIn("ana");
            int errors;
            object owner = null;

            // The server returns null, which the client gives back as DBNull.Value. The filter
            // "bet" matches only "beta".
            Assert.Same(DBNull.Value, server.AS_ApplyUpdates("apply", Packet("alpha", "beta"), -1, out errors, ref owner));
            Assert.Equal(0, errors);
            Assert.Equal("beta", Read(server, "apply", "bet"));
        }

        [Fact]
        public void Provider_requests_reach_the_server()
        {
            Midas.IAppServer server = LogIn("ana");
            object owner = null;
            Apply(server, "prov", "x1", "x2", "y1");

            Assert.Contains("prov", ((string)server.AS_GetProviderNames()).Split(','));
            // GetParams returns the record count, 3. RowRequest uses a zero-based index, so row 1
            // is x2.
            Assert.Equal(3, server.AS_GetParams("prov", ref owner));
            Assert.Equal("x2", server.AS_RowRequest("prov", 1, 0, ref owner));
            Assert.Equal("a,b", server.AS_DataRequest("prov", new object[] { "a", "b" }));
            // A DBNull argument reaches the server as data that joins to an empty string.
            Assert.Equal("", server.AS_DataRequest("prov", DBNull.Value));

            object prms = null;
            // Execute removes the records containing "x" (x1 and x2) and returns 2 in Params. That
            // leaves y1, and the empty filter matches it.
            server.AS_Execute("prov", "x", ref prms, ref owner);
            Assert.Equal(2, prms);
            Assert.Equal("y1", Read(server, "prov", ""));
        }

        [Fact]
        public void Server_operations_reach_the_server()
        {
            AppServerClient client = LogIn("ana");
            object dataOut;

            // The host runs in this process, so its clock matches the local one.
            Assert.True(Math.Abs((client.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);

            Assert.Equal(2, client.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "b", "a" }, dataOut);
            // The result 1 and the reversed answer { "" } show that the client sent DBNull as a
            // one-element array holding an empty string.
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);

            client.ActualizarSalidas("P01");
            // The server prefixes each program with the user code and a slash.
            client.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "ana/p1", "ana/p2" }, dataOut);
            Assert.Equal(3, client.GenerarRMT(new object[] { 1, 2, 3 }));
            client.AsignaEmpresa(new object[] { "E1" });
        }

        [Fact]
        public void EjecutarSQL_answers_the_statement_or_an_error_for_an_empty_one()
        {
            AppServerClient client = LogIn("ana");
            object dataOut;
            string error;

            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);

            // An empty statement gives result 1 and an error that mentions it is empty.
            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Contains("empty", error);
        }

        [Fact]
        public void A_dropped_session_is_retried_after_a_new_login_only_where_the_call_allows()
        {
            Midas.IAppServer server = LogIn("ana");
            object owner = null;
            Apply(server, "drop", "d1");

            DropSessions();
            // The read after the drop still returns d1, so the client logged in again and repeated
            // the read. The static store kept d1 across the restart.
            Assert.Equal("d1", Read(server, "drop", ""));

            // Under Mono the first call after a drop times out; writes are then not sent again.
            AppServerClient client = LogIn("ana");
            DropSessions();
            object dataOut;
            string error;
            // EjecutarSQL is not repeated after the drop, so it fails with the timeout message.
            COMException sql = Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "SELECT 2" }, out dataOut, out error));
            Assert.Contains("El tiempo de inactividad ha sido superado", sql.Message);

            server = LogIn("ana");
            DropSessions();
            int errors;
            // A write is not sent again after a drop, so d2 is never stored.
            Assert.Throws<COMException>(() => server.AS_ApplyUpdates("drop", Packet("d2"), -1, out errors, ref owner));

            server = LogIn("ana");
            DropSessions();
            object prms = null;
            // Execute with "d" would have removed d1 if it had been sent again.
            Assert.Throws<COMException>(() => server.AS_Execute("drop", "d", ref prms, ref owner));
            // Only d1 remains, which shows that neither the update nor the delete reached the
            // store.
            Assert.Equal("d1", Read(LogIn("ana"), "drop", ""));

            client = LogIn("ana");
            DropSessions();
            // BuscarFechaServidor also fails with the timeout message after a drop.
            COMException expired = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", expired.Message);
        }

        [Fact]
        public void Server_errors_become_COM_errors_or_a_login_result_of_1()
        {
            AppServerClient client = Connect();
            // Without a login the server throws a fault, which the client raises as a COMException
            // that carries its message.
            COMException fault = Assert.Throws<COMException>(() => client.GenerarRMT(new object[] { 1 }));
            Assert.Contains("No session is open", fault.Message);

            host.Close();
            object dataOut;
            string error;
            // With the host closed, a login returns 1 with a non-empty error instead of throwing.
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void Dispose_closes_the_channel()
        {
            AppServerClient client = LogIn("ana");
            client.Dispose();
            // After Dispose the channel is closed, so any call raises a COMException.
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }
    }
}
