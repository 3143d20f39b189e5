/*
 * Declares the COM-visible contract for the login, connection and business calls that
 * AppServerClient implements, taking loosely typed object parameters.
 */
using System;
using System.Runtime.InteropServices;



namespace ServiceClient
{
    [ComVisible(true)]
    [Guid("139B9D1C-B2C2-47A5-AD6F-553944FE0F6A")]
    public interface IAppServerClient
     {
        /// <summary>
        /// Must be called before any other member, since it opens the channel they all use.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out Object p_data_out, out string p_txtError);
        int  Generic  (object pDataIN, out Object pDataOUT );
        DateTime BuscarFechaServidor( );
        void ActualizarSalidas(string  pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
     }
}
