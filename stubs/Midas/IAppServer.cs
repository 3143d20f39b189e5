// Stand-in for the interop assembly of the Midas type library, which can't be had here: the COM
// interface through which the client program's data layer calls its application server. It holds
// only the members that AppServerClient implements, with AppServerClient's signatures.
using System;

namespace Midas
{
    /// <summary>
    /// The provider calls of the application server, as the client program's data layer makes them.
    /// </summary>
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);
        object AS_DataRequest(string ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams(string ProviderName, ref Object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref Object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData);
    }
}
