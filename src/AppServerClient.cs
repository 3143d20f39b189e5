/*
 * Exposes a sessionful WCF application-server service to COM callers as one object, turning COM
 * variants into the object arrays the contract expects and most service errors into COMException.
 * Set_Appserver must run first to open the channel. ProgramLogin records its input, and together
 * with the saved server and port that input lets InicializaServer open a new channel and log in
 * again. The record calls and EjecutarSQL use this to retry once after a CommunicationException,
 * while the rest only report it. Timeouts are reported with the session-expired text, except in
 * AS_GetRecords, which retries, and ProgramLogin, which returns 1.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using KactusDiscovery;


using ServiceClient.ServiceReference;


namespace ServiceClient
{
    // All interfaces made visible
    [ComVisible(true)]
    // Clase pasada por referencia
    [ClassInterface(ClassInterfaceType.AutoDual)]
    // KGUID for COM (NO CAMBIAR)
    [Guid("5F82E195-61E6-4694-B1FE-AB10D423A132")]
    [ProgId("KNmMgcitBD.KNmMgcit")]
    public class AppServerClient : IAppServerClient, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Channel to the service, null until Set_Appserver runs; a call made before that fails
        /// with a NullReferenceException, which the general handler turns into a COMException.
        /// </summary>
        private IAppServerService   com;

        /// <summary>
        /// Input of the last ProgramLogin; InicializaServer replays it after a reconnect, and the
        /// next two fields receive that replay's output and error text.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver, kept so InicializaServer can rebuild the
        /// channel with the same values.
        /// </summary>
        private string g_server;
        private string g_port;

        /// <summary>
        /// Session-expired text joined to the exception type name when a timeout, and in some
        /// methods a dropped connection, is reported; e.g. a timeout in AS_GetParams yields
        /// "System.TimeoutException" followed directly by this text.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Leaves the channel unset, so COM can create the object with no arguments; Set_Appserver
        /// must follow.
        /// </summary>
        public AppServerClient()
        {
  

        }

        /// <summary>
        /// The contract requires a session, and a new channel starts without the earlier one, so
        /// the saved login is sent again. Only a result of exactly 1 raises; any other login result
        /// lets the caller go on to its retry.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_server, g_port);
            // ProgramLogin returns 1 both for a refused login and when the channel itself fails, so
            // a reconnect that fails raises here instead of reaching the retried call.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// Apply updates, retrying once over a fresh session when the connection drops. A timeout is
        /// not retried, as the server may already have applied the delta; it reports the
        /// session-expired text. ErrorCount and OwnerData come from whichever attempt finishes.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData )
        {
            // FaultException derives from CommunicationException, so its handler must stay ahead
            // of the reconnect handler; otherwise an error raised by the service itself would
            // trigger a reconnect and send the delta again.
            try
            {
                object delta;
                delta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (delta == null)
                {
                    // A null result becomes DBNull.Value so the COM caller receives a Null variant
                    // rather than an empty one.
                    return  System.DBNull.Value;
                }
                else
                {
                    return delta;
                }
            }
            catch (FaultException  ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException  ex)
            {

                // The retried call runs outside any handler, so if it fails too the original
                // exception reaches the caller, not a COMException.
                InicializaServer();
                object delta;
                delta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (delta == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return delta;
                }
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes COM input before the call: a null CommandText becomes empty, and Params is
        /// always sent as an object array, e.g. DBNull becomes {""}, 5 becomes {5}, and an existing
        /// array is passed as is.
        /// </summary>
        public object  AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData )
        {

           
             if (CommandText == null)
             {
                CommandText = "";
             }
            
            if (Params is DBNull)
            {
                Params = "";
            }

              object[] otemp;
              if (Params is object[])
              {
                  otemp = (object[])Params;
              }
              else
              {
                  otemp = new object[1];
                  otemp[0] = Params;
              }


              try{

                    object data;
                    data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref otemp, ref OwnerData);
                    // Params is reset to an empty string on return, so values the service writes
                    // back into otemp are not passed to the caller.
                    Params = "";
                    return  data;

              }
              catch (FaultException  ex){
                  throw new System.Runtime.InteropServices.COMException(ex.Message);
              }
             catch (CommunicationException ex)
             {
                 InicializaServer();
                 object data;
                 // Reuses the same normalized otemp, so the resent parameters match the first
                 // attempt.
                 data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref otemp, ref OwnerData);
                 Params = "";
                 return data;
              }
             catch (TimeoutException ex)
             {
                 // A timeout also leads to a full reconnect, login and retry; no other call in
                 // this class retries on a timeout.
                 InicializaServer();
                 object data;
                 data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref otemp, ref OwnerData);
                 Params = "";
                 return data;
              }
              catch (Exception ex){
                    throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
              }
           
        }

        /// <summary>
        /// Saves the input before casting it, so even an input that fails the object[] cast is
        /// stored for later reconnects, while the cast failure is reported as a COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out Object p_data_out, out string p_txtError)
        {


            try
            {

                g_data_in = p_data_in;
                object[] data_in = (object[])p_data_in;
                object[] p_data_out2;

                // The service's code is returned unchanged; only InicializaServer treats a result
                // of 1 as an error.
                int p = com.ProgramLogin(data_in, out p_data_out2, out p_txtError);

                p_data_out = p_data_out2;

                return p;
            }
             catch (FaultException ex)
             {
                 throw new System.Runtime.InteropServices.COMException(ex.Message);
             }
             catch (CommunicationException ex)
             {
                 // A transport failure or timeout is not thrown. It returns 1, the failure code, with
                 // the error text, and InicializaServer raises that text when a reconnect fails.
                 p_data_out = 0;
                 p_txtError = ex.Message;
                 return 1;
             }
             catch (TimeoutException ex)
             {
                 p_data_out = 0;
                 p_txtError = ex.Message;
                 return 1;
             }
             catch (Exception ex)
             {
                 throw new System.Runtime.InteropServices.COMException(ex.Message);
             }
            

        }

        /// <summary>
        /// Data must be DBNull or an object array. The cast runs before the try block, so any other
        /// type raises InvalidCastException directly rather than a COMException. DBNull is sent as
        /// {""}, and a null Data passes the cast and is sent as a null array.
        /// </summary>
        public object AS_DataRequest (string ProviderName, object Data )
        {
            object[] params1;

            if (!(Data is DBNull))
            {
                params1 = (object[])Data;
            }
            else
            {
                params1 = new object[1];
                params1[0] = "";
            }


            try
            {
              
              return  com.AS_DataRequest(ProviderName, params1);

            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, params1);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Retries once after reconnecting on a dropped connection, as AS_GetParams and
        /// AS_RowRequest do; a failure in the retry is not wrapped.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {

                return  com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference to both attempts, so the caller sees whatever the
        /// attempt that finishes wrote into it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref Object OwnerData )
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A dropped connection is not retried here; it becomes a COMException carrying only the
        /// transport message, without the type name.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                 com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// No retry: both a dropped connection and a timeout report the type name, two spaces and
        /// the session-expired text.
        /// </summary>
        public System.DateTime BuscarFechaServidor( )
        { 


            try
            {
                return  com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
         
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
 
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }


         }

        /// <summary>
        /// As in AS_DataRequest, pDataIN must be DBNull or an object array, and the cast sits
        /// outside the try block. A dropped connection is not retried and is reported with the
        /// session-expired text, with no separator.
        /// </summary>
        public int Generic (object pDataIN, out Object pDataOUT )
        {
            object[] ln_data_in;

            if (pDataIN is DBNull)
            {
                ln_data_in    = new object [1];
                ln_data_in[0] = "";
            }
            else
            {
                ln_data_in = (object[])pDataIN;
            }


            object[] pDataOUT2;

            try
            {
                int a = com.Generic(ln_data_in, out pDataOUT2);
                pDataOUT = pDataOUT2;
                return a;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
           
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        
        /// <summary>
        /// Like BuscarPathProgramaArreglo, GenerarRMT and AsignaEmpresa, it reports every error
        /// without reconnecting and puts two spaces between the type name and the text.
        /// </summary>
        public void ActualizarSalidas(string  pStCodProg)
	    {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
           
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
	    }

        /// <summary>
        /// The cast sits inside the try block, so a non-array pArrPrograma, including DBNull,
        /// becomes a COMException that starts with "System.InvalidCastException". The output array
        /// reaches the caller through the object parameter.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
	    {

            try
            {
                object[] pdata = (object[])pArrPrograma;

                object[]  pDataOUT2;
                com.BuscarPathProgramaArreglo(pdata, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                pDataOUT = pDataOUT2;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
           
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
	    }

        /// <summary>
        /// Same cast rule as BuscarPathProgramaArreglo: DBNull or any other non-array input
        /// surfaces as a wrapped InvalidCastException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pdata = (object[])pDataIN;
                return com.GenerarRMT(pdata);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
           
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        /// <summary>
        /// Sends the array unchanged and returns nothing, so the only sign of failure is a
        /// COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pdata = (object[])pDataIN;
                com.AsignaEmpresa(pdata);
               
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
        
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Runs SQL with the same one-time reconnect-and-retry as the record calls when the
        /// connection drops. A timeout is not retried, as the server may already have run the
        /// statement; it reports the session-expired text. pDataIN must be an object[], and a
        /// failure in the retry is not caught.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
	    {
          			
		        try
                {
                    object[] temp = (object[])pDataIN;
                    object[] ptemp;
                    int p = com.EjecutarSQL(temp, out ptemp, out pStError);
                    pDataOUT = ptemp;

                    return p;

                }
                catch (FaultException ex){
                    throw new System.Runtime.InteropServices.COMException(ex.Message);
                }
                catch (CommunicationException ex){
                    // The cast is repeated because locals declared in the try block are not in
                    // scope in a catch block; a non-array input never gets here, since the first
                    // cast already failed.
                    InicializaServer();

                    object[] temp = (object[])pDataIN;
                    object[] ptemp;
                    int p = com.EjecutarSQL(temp, out ptemp, out pStError);
                    pDataOUT = ptemp;

                    return p;
                }
               
                catch (TimeoutException  ex){
                    throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
                }
                catch (Exception ex){
                    throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName  + "  " + ex.Message);
                }


	    }

         /// <summary>
         /// Saves both values for later reconnects, then opens a fresh channel and replaces the
         /// current one, aborting the old channel so its socket is released.
         /// </summary>
         public void Set_Appserver(string valueA, string valueB)
         {
             g_server = valueA;
             g_port = valueB;

             // The new channel is built before the old one is aborted, so if the wrapper throws,
             // the existing channel stays in use.
             ServiceWrapper<ServiceClient.ServiceReference.IAppServerService> myWrapper =
                new KactusDiscovery.ServiceWrapper<ServiceClient.ServiceReference.IAppServerService>(valueA, valueB);
                // Abort rather than Close, because the old channel may be faulted, as after the
                // CommunicationException that leads to InicializaServer, and Close throws on a
                // faulted channel.
                if (com != null)
                    ((IClientChannel)com).Abort();
                com = myWrapper.Channel;

         }

        private void OnChannelFaulted(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Close throws on a faulted channel, so that state is aborted; in any other state the
        /// channel gets a graceful Close, which can itself throw if the service cannot be reached.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }

}
