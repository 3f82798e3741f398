/*
 * Exposes a remote program service to COM clients. Each public method turns COM variants into
 * object arrays and forwards the call over the WCF channel held in com. Service faults, timeouts
 * and other failures come back to the caller as COMException. Set_Appserver must run first,
 * because every call goes through com. ProgramLogin then records its input, so that
 * InicializaServer can rebuild the channel from the stored address and service name and replay the
 * login. Several provider calls and EjecutarSQL reconnect after a CommunicationException and
 * repeat the call once. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;

using System.ServiceModel;
using KactusDiscovery;

namespace KFdPlcurBD
{
    /// <summary>
    /// Registered for COM under a fixed class id and ProgId. AutoDual also publishes a class
    /// interface holding every public method, so IKFdPlcur is not the only route COM clients have
    /// to them.
    /// </summary>
    [ComVisible(true)]
	[Guid("435A75CD-E8CB-4B46-80CA-7B745980550A"),
		ProgId("KFdPlcurBD.KFdPlcur"),
		ClassInterface(ClassInterfaceType.AutoDual)]
    public class KFdPlcur : IKFdPlcur, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// WCF channel proxy created by Set_Appserver. It is null until then, so any forwarded call
        /// throws NullReferenceException, which the general catch of each method reports as a
        /// COMException.
        /// </summary>
        private ProgramDataAccess.ServiceReference.IProgramService com;
        /// <summary>
        /// Last input passed to ProgramLogin, kept so that InicializaServer can log in again with
        /// the same data after rebuilding the channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Together with g_Txterror, receives the output of the login replayed by InicializaServer;
        /// the error text becomes the COMException message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values kept by Set_Appserver so that a reconnect builds the channel the same
        /// way.
        /// </summary>
        private string g_serverAddress;
        private string g_serviceName;

        /// <summary>
        /// Spanish message telling the user that the inactivity time was exceeded and asking for a
        /// new login. It is appended to the exception type name for timeouts and, in several
        /// methods, for communication failures.
        /// </summary>
        string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public KFdPlcur() : base()
        {
        }

        /// <summary>
        /// Rebuilds the channel and replays the stored login. ProgramLogin turns communication and
        /// timeout failures into a return of 1 with the message in g_Txterror. So both a rejected
        /// login and a failed connection surface here as a COMException, while any other return
        /// value counts as success.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_serverAddress, g_serviceName);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string serverAddress, string serviceName)
        {
            g_serverAddress = serverAddress;
            g_serviceName = serviceName;
            // Every forwarded call uses this Channel. Dispose later casts it to IClientChannel, so
            // it has to be a WCF client channel.
            com = new ServiceWrapper<ProgramDataAccess.ServiceReference.IProgramService>(serverAddress, serviceName).Channel;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object resp;

            try
            {
                resp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop passes as a Null
                // variant rather than an Empty one.
                if (resp == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return resp;
                }
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so it must stay in the
                // earlier catch. The service's fault text is passed on without the type name.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                // The reconnect and the repeated call run inside the catch block, so if either
                // fails, that exception leaves the method without going through the clauses below.
                InicializaServer();
                resp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resp == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return resp;
                }
            }
            catch (TimeoutException ex)
            {
                // The server may have applied the delta before the time ran out: reconnect, but don't send it again.
                InicializaServer();
                // The caller sees the timeout's full type name with the inactivity message
                // appended directly, with no separator between them.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a failed cast or an unset channel, is reported as its
                // type name immediately followed by its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] pData;
            // A null command text is sent as an empty string.
            if (CommandText == null)
                CommandText = "";
            // A Null variant becomes an empty string, which the next branch wraps as the
            // one-element array {""}.
            if (Params is System.DBNull)
                Params = "";
            if (Params is object[] && !(Params is System.DBNull))
            {
                pData = (object[])Params;
            }
            else
            {
                // Any non-array value is wrapped, so Params = 5 is sent as {5}.
                pData = new object[1];
                pData[0] = Params;
            }
            object resp;
            try
            {
                resp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pData, ref OwnerData);
                // Params is reset to an empty string after the call, so an array the service sends
                // back through pData never reaches the caller.
                Params = "";
                return resp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();
                resp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pData, ref OwnerData);
                Params = "";
                return resp;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here reconnects and repeats the read once.
                InicializaServer();
                resp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pData, ref OwnerData);
                Params = "";
                return resp;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pData;

            // Anything other than a Null variant must already be an object array; a Null variant
            // is sent as {""}.
            if (!(Data is System.DBNull))
            {
                pData = (object[]) Data;
            }
            else
            {
                pData = new object[1];
                pData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pData );
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (TimeoutException ex)
            {
                // A timeout is reported at once, without the reconnect used for communication
                // failures.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                // Same reconnect-and-repeat-once pattern as the other provider calls.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference, so whatever the service sends back replaces
                // the caller's value.
                return com.AS_GetParams(ProviderName, ref OwnerData); 
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                // The repeated call reuses the original Row and the current OwnerData.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other provider calls, a communication failure is not retried here;
                // only its message is reported.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so the raw input is kept for InicializaServer even when
                // the cast below fails.
                g_data_in = p_data_in;
                object[] pDataIn = (object[])p_data_in;
                object [] pDataOut;
                int resp = com.ProgramLogin(pDataIn, out pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return resp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication and timeout failures return 1, with p_data_out set to 0 and the
                // exception message as error text, instead of throwing; InicializaServer relies on
                // this code.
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
                // Other failures, a non-array input among them, throw with the message only.
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pStIN;
            // A Null variant is sent as {""}; any other input must be an object array.
            if (pDataIN is System.DBNull)
            {
                pStIN = new object[1];
                pStIN[0] = "";
            }
            else
            {
                pStIN = (object[])pDataIN;
            }

            try
            {

                object[] pStOUT;
                int resp = com.Generic(pStIN, out pStOUT);
                pDataOUT = pStOUT;
                return resp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                // A communication failure is reported as inactivity, with no reconnect.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor()  ;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, the type name and the message are separated by two spaces, and
                // communication failures are reported as inactivity without reconnecting.
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {

                // The cast runs inside the try, so a non-array argument is reported through the
                // general catch as InvalidCastException plus its message.
                object[] pStIN = (object[]) pArrPrograma;

                object[] pStOUT;

                com.BuscarPathProgramaArreglo(pStIN, pStParams, pStTipUsua , pStCodUsua, out pStOUT);

                pDataOUT = pStOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {

                object[] pStIN = (object[])pDataIN;

            
                // The service's integer result is returned unchanged.
                return com.GenerarRMT(pStIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pStIN = (object[])pDataIN;
                // No result comes back, so success shows only as the absence of an exception.
                com.AsignaEmpresa(pStIN);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pStIN = (object[])pDataIN;
                object[] pStOUT;
                int resp = com.EjecutarSQL(pStIN, out pStOUT, out pStError);
                pDataOUT = pStOUT;
                return resp;
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because pStIN from the try block is out of scope in the
                // catch.
                object[] pStIN = (object[])pDataIN;
                object[] pStOUT;
                int resp = com.EjecutarSQL(pStIN, out pStOUT, out pStError);
                pDataOUT = pStOUT;
                return resp;
            }
            catch (TimeoutException ex)
            {
                // The server may have run the statement before the time ran out: reconnect, but don't send it again.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public int ExecRemoteFunction(string FunctionName, object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pStIN = (object[])pDataIn;
                object[] pStOUT;
                // No failure path reconnects here; every exception is turned into a COMException.
                int resp = com.ExecRemoteFunction(FunctionName, pStIN, out pStOUT, out pStError) ;

                pDataOut = pStOUT;
                return resp;
            
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws;
                // otherwise Close ends the session normally. The null check covers instances whose
                // Set_Appserver was never called.
                if (((System.ServiceModel.IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
    }
}
