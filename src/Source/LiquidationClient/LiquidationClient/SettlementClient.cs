/*
 * Exposes a COM-visible client that forwards each call to a remote settlement service over a WCF
 * channel, turning COM variants such as object and DBNull into the object[] arrays the service
 * contract expects and passing the results back. Callers must call Set_Appserver and then
 * ProgramLogin first: Set_Appserver builds the channel held in com and saves the server and port,
 * and ProgramLogin saves the login payload, so that InicializaServer can later rebuild the channel
 * and log in again. Some methods recover from communication or timeout errors by reconnecting and
 * retrying once. Others turn every failure into a COMException, and a few report transport errors
 * through their out parameters instead. Dispose closes or aborts the channel.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.ServiceModel;
using LiquidationClient.ServiceReference;
using KactusDiscovery;

namespace LiquidationClient
{
    /// <summary>
    /// Registered for COM under the ProgId below, with an AutoDual class interface so late-bound
    /// and early-bound COM clients both see every public member; the AS_ methods make up the
    /// Midas.IAppServer part, and the remaining methods come from ISettlementClient.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("0769E374-09C6-43B8-8686-098713AE870B")]
    [ProgId("KNmLiqCaBD.KNmLiqCa")]
    public class SettlementClient : ISettlementClient, Midas.IAppServer, IDisposable
    {

        #region "Inicializar COM Adapter Server"
        /// <summary>
        /// Inicializacion del COM Adapter Server
        /// </summary>
        private ISettlementService com = null;
        /// <summary>
        /// Text shown to COM callers instead of the original exception message when a call fails
        /// with a timeout or, in several methods, a communication error; it tells the user the
        /// inactivity time was exceeded and asks them to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public SettlementClient()
        {
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // Every catch below is ordered from most to least specific: FaultException derives
                // from CommunicationException in WCF, so it must come first or service faults
                // would be treated as dropped connections and retried.
                object oRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oRetorno == null)
                {
                    // A null reply is returned as DBNull.Value so the COM caller receives a
                    // database null instead of an empty reference.
                    return System.DBNull.Value;
                }
                return oRetorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // A fault means the service answered with an error, so no retry is attempted; only
                // its message is passed on to COM.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // The connection is rebuilt and the session logged in again with the saved
                // credentials, then the call is repeated once; the retry sits outside the try, so
                // a second failure reaches the caller as thrown by the proxy rather than as a
                // COMException.
                InicializaServer();
                object oRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oRetorno == null)
                {
                    return System.DBNull.Value;
                }
                return oRetorno;
            }
            catch (System.TimeoutException ex)
            {
                // Unlike most other AS_ methods, a timeout here is also retried after reconnecting
                // instead of being reported with the inactivity message.
                InicializaServer();                
                object oRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (oRetorno == null)
                {
                    return System.DBNull.Value;
                }
                return oRetorno;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string instead of a null command text.
            if (CommandText == null)
            {
                CommandText = string.Empty;
            }

            // A database null from COM is turned into an empty string, so with DBNull the service
            // receives a one-element array holding "", as the else branch below wraps it.
            if (Params is System.DBNull)
            {
                Params = string.Empty;
            }

            object[] oParam;
            // An incoming object[] is passed through unchanged; any other value, for example a
            // single string "abc", is wrapped as new object[] { "abc" } to fit the contract's
            // object[] parameter.
            if (Params is object[] && !(Params is System.DBNull))
            {
                oParam = (object[])Params;
            }
            else
            {
                oParam = new object[1];
                oParam[0] = Params;
            }

            try
            {
                object oRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParam, ref OwnerData);
                // After the call the caller's Params is always reset to an empty string; whatever
                // the service wrote back into oParam is not returned to the COM caller.
                Params = string.Empty;
                return oRetorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                object oRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParam, ref OwnerData);
                Params = string.Empty;
                return oRetorno;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                object oRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParam, ref OwnerData);
                Params = string.Empty;
                return oRetorno;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objParam;
            // Data is expected to be a DBNull or an object[]; this cast runs before the try, so
            // any other type raises InvalidCastException directly instead of a COMException.
            if (!(Data is System.DBNull))
            {
                objParam = (object[])Data;
            }
            else
            {
                objParam = new object[1];
                objParam[0] = string.Empty;
            }

            try
            {
                return com.AS_DataRequest(ProviderName, objParam);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Only communication errors are retried here, once, after reconnecting; timeouts
                // below are reported to the caller with the inactivity message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, objParam);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // No reconnect is attempted for this call; communication errors and timeouts are
                // only converted into COMException.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Login payload and the results of the last login, kept so InicializaServer can repeat
        /// ProgramLogin after a lost connection; g_data_in is overwritten by every ProgramLogin
        /// call.
        /// </summary>
        private object g_data_in = null;
        private object g_data_out = null;
        private string g_Txterror = null;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused when the channel has to be
        /// rebuilt.
        /// </summary>
        private string g_servidor = null;
        private string g_puerto = null;

        /// <summary>
        /// Reconnects by building a new channel from the saved server and port and logging in again
        /// with the saved payload; it must run after both Set_Appserver and ProgramLogin have been
        /// called, or it reconnects with null values.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // A login result of 1 is treated as a failure and its error text is raised as a
            // COMException; ProgramLogin returns 0 when the transport fails, so that case does not
            // stop the retry that follows.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // Replaces the channel used by every method; the previous channel object is not closed
            // here.
            com = new ServiceWrapper<ISettlementService>(pStServidor, pStPuerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion

        #region "Login"
        /// <summary>
        /// Logeo requerido para loggin a la DB
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The payload is saved before the cast so reconnects can log in with the same
                // data, even if this call fails.
                g_data_in = p_data_in;
                object[] v_arreglo = (object[])p_data_in;

                object[] pDataOUT;
                // The service's object[] result is handed back to COM through the object out
                // parameter.
                int nRes = com.ProgramLogin(v_arreglo, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return nRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Transport failures are not thrown here: the caller gets 0, a boxed 0 as output
                // and the exception text in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }
        #endregion

        #region "Funciones ADO"

        /// <summary>
        /// Funcion ADO generica para que no produzca el error de no existencia de metodo
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] v_arreglo;
            // A database null from COM becomes a one-element array holding an empty string, so the
            // service always receives an array; any other value must already be an object[].
            if (pDataIN is System.DBNull)
            {
                v_arreglo = new object[1];
                v_arreglo[0] = "";
            }
            else
            {
                v_arreglo = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUT1;
                int nRes = com.Generic(v_arreglo, out pDataOUT1);
                pDataOUT = pDataOUT1;
                return nRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect is attempted; communication errors and timeouts both surface as the
                // exception type name followed by the inactivity message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Like the methods after it, this call has no retry: every failure becomes a
                // COMException, with communication and timeout errors shown as the type name, two
                // spaces and the inactivity message.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The COM argument must hold an object[]; a different type fails the cast and is
                // reported through the general catch as an InvalidCastException text.
                object[] v_arreglo = (object[])pArrPrograma;

                object[] pDataOUT1;
                com.BuscarPathProgramaArreglo(v_arreglo, pStParams, pStTipUsua, pStCodUsua, out pDataOUT1);
                pDataOUT = pDataOUT1;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] v_arreglo = (object[])pDataIN;
                return com.GenerarRMT(v_arreglo);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] v_arreglo = (object[])pDataIN;
                com.AsignaEmpresa(v_arreglo);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] v_arreglo;
            object[] p_data_out;
            int nRes;

            try
            {
                // The input is cast inside the try, so a wrong type is reported as a COMException
                // by the last catch rather than retried.
                v_arreglo = (object[])pDataIN;
                nRes = com.EjecutarSQL(v_arreglo, out p_data_out, out pStError);
                pDataOUT = p_data_out;

                return nRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // After reconnecting and logging in again, the same input is cast and sent once
                // more; the result and error text of this second attempt are what the caller
                // receives.
                InicializaServer();
                v_arreglo = (object[])pDataIN;
                nRes = com.EjecutarSQL(v_arreglo, out p_data_out, out pStError);
                pDataOUT = p_data_out;
                return nRes;
            }
            catch (System.TimeoutException ex)
            {

                InicializaServer();
                v_arreglo = (object[])pDataIN;
                nRes = com.EjecutarSQL(v_arreglo, out p_data_out, out pStError);
                pDataOUT = p_data_out;
                return nRes;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] v_arreglo = (object[])pDataIn;
                
                object[] p_data_out;
                // The service's return code and error text are passed to the caller unchanged.
                int nRes = com.Procesar(v_arreglo, out p_data_out, out pStError);
                pDataOut = p_data_out;

                return nRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Transport failures are reported without reconnecting: the caller receives 0, a
                // boxed 0 as output and the exception message in pStError.
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            object[] v_arreglo;
            object[] p_data_out;
            int nRes;
            try
            {
                v_arreglo = (object[])pDataIn;

                nRes = com.Progreso(v_arreglo, out p_data_out, out pStError);
                pDataOut = p_data_out;
                return nRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication errors and timeouts are both handled by reconnecting and repeating
                // the call once with the same input.
                InicializaServer();
                v_arreglo = (object[])pDataIn;
                nRes = com.Progreso(v_arreglo, out p_data_out, out pStError);
                pDataOut = p_data_out;
                return nRes;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                v_arreglo = (object[])pDataIn;
                nRes = com.Progreso(v_arreglo, out p_data_out, out pStError);
                pDataOut = p_data_out;
                return nRes;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void Dispose()
        {
            // Nothing is released if Set_Appserver was never called.
            if (com != null)
            {
                // The proxy obtained from the wrapper's Channel property is cast to IClientChannel
                // to reach its state and lifetime methods.
                IClientChannel channel = (IClientChannel)com;
                // A faulted WCF channel throws when closed, so it is aborted instead; a healthy
                // channel is closed gracefully.
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }
}
