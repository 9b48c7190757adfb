/*
 * Bridges COM callers to a session-based WCF service. Each public method turns variant-style
 * arguments (object, DBNull, single values) into the object arrays the service contract takes,
 * forwards the call over the channel held in com, and rethrows failures as COMException.
 * Set_Appserver must run first to create the channel, then ProgramLogin, whose input is stored so
 * InicializaServer can rebuild the channel and log in again. Some methods reconnect and retry once
 * on CommunicationException, and some also on TimeoutException. The rest raise COMException,
 * except ProgramLogin, which returns 0 with the error text.
 */
using KPeCowebBD.ServiceReference;
using KactusDiscovery;
using System;
using System.ServiceModel;
using Midas;
using System.Runtime.InteropServices;

namespace KPeCowebBD
{
    /// <summary>
    /// Exposed to COM with a dual class interface, a fixed GUID and the ProgId KPeCowebBD.KPeCoweb,
    /// so COM clients can create it by name and bind early or late.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("1DC84FB4-7BA6-419B-BF1E-60FA76509888")]
    [ProgId("KPeCowebBD.KPeCoweb")]
    public class KPeCoweb : IKPeCoweb, IAppServer, IDisposable
    {

        /// <summary>
        /// Stays null until Set_Appserver runs; a call made before then throws
        /// NullReferenceException inside the try, which the general catch turns into a
        /// COMException.
        /// </summary>
        private IKPeCowebWCF com = null;
        /// <summary>
        /// Login input saved by ProgramLogin, plus server and port saved by Set_Appserver;
        /// InicializaServer reuses them to rebuild the channel and replay the login, and g_data_out
        /// and g_Txterror only receive that replayed login's results.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_servidor, g_puerto;

        /// <summary>
        /// A null result becomes DBNull.Value so COM sees a null variant. FaultException is caught
        /// first because it derives from CommunicationException, so a server-side fault is reported
        /// and not retried.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null)
                    return DBNull.Value;
                else
                    return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, logs in again, then retries once; if the retry throws,
                // that exception leaves the method as is, since sibling catch clauses never catch
                // exceptions thrown inside a catch.
                InicializaServer();

                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null)
                    return DBNull.Value;
                else
                    return ret;
            }
            catch (TimeoutException)
            {
                // Timeouts get the same single reconnect-and-retry as communication failures.
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null)
                    return DBNull.Value;
                else
                    return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalises COM input before the call: a null CommandText becomes empty, and Params
            // always becomes an array, e.g. DBNull gives {""}, a single value 5 gives {5}, and an
            // existing object[] is passed unchanged.
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";
            object[] params_;
            if (Params is object[])
            {
                params_ = (object[])Params;
            }
            else
            {
                params_ = new object[1];
                params_[0] = Params;
            }
            try
            {
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref params_, ref OwnerData);

                // The caller's Params is reset to an empty string instead of receiving the array
                // the service may have updated through ref params_.
                Params = "";
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref params_, ref OwnerData);

                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref params_, ref OwnerData);

                Params = "";
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] data_;
            // DBNull becomes the one-element array {""}; any other value is cast to object[]
            // before the try, so a non-array fails with InvalidCastException that reaches the
            // caller unwrapped.
            if (!(Data is System.DBNull))
                data_ = (object[])Data;
            else
            {
                data_ = new object[1];
                data_[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, data_);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, data_);
            }
            catch (TimeoutException ex)
            {
                // Timeouts are not retried here; the caller gets the exception type name followed
                // by the inactivity message.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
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
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest and AS_GetProviderNames: one
        /// reconnect-and-retry on CommunicationException, the inactivity message on timeout.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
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
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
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
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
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
                throw new COMException(ex.Message);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, even if this login then fails, so InicializaServer later
                // replays exactly this input.
                g_data_in = p_data_in;

                // Se castean los datos de entrada
                object[] data_in = (object[])p_data_in;
                object[] data_out;

                int result = com.ProgramLogin(data_in, out data_out, out p_txtError);

                // The out array is handed back as a plain object so COM receives it as a variant
                // array.
                p_data_out = data_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection failures and timeouts do not throw: the caller gets 0 as result and
                // as p_data_out, with the exception message in p_txtError, and InicializaServer
                // treats only a result of 1 as a failed login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public Int32 Generic(object pDataIN, out object pDataOUT)
        {
            object[] data_in;
            // DBNull becomes {""} as in AS_DataRequest; other values are cast outside the try, so
            // a failed cast is not wrapped in COMException.
            if (pDataIN is System.DBNull)
            {
                data_in = new object[1];
                data_in[0] = "";
            }
            else
                data_in = (object[])pDataIN;
            try
            {
                object[] data_out;
                int result = com.Generic(data_in, out data_out);
                pDataOUT = data_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic does not reconnect; channel failures and timeouts both report the
                // inactivity message.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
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
                // Returns the service's date and time; no failure of any kind is retried.
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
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
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
                                                        string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must hold an object[]; the cast is inside the try, so a mismatch
                // becomes a COMException prefixed with the exception type name.
                object[] arrPrograma = (object[])pArrPrograma;
                object[] dataOUT;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataOUT);
                pDataOUT = dataOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public Int32 GenerarRMT(object pDataIN)
        {
            try
            {
                // Same cast rule as BuscarPathProgramaArreglo; AsignaEmpresa and EjecutarSQL cast
                // the same way.
                object[] data_in = (object[])pDataIN;
                return com.GenerarRMT(data_in);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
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
                object[] data_in = (object[])pDataIN;
                com.AsignaEmpresa(data_in);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] data_in = (object[])pDataIN;
                object[] data_out;
                int result = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Like AS_ApplyUpdates, reconnects and retries once; the input is cast again
                // because variables declared in the try block are out of scope in a catch.
                InicializaServer();

                object[] data_in = (object[])pDataIN;
                object[] data_out;
                int result = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] data_in = (object[])pDataIN;
                object[] data_out;
                int result = com.EjecutarSQL(data_in, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }



        /// <summary>
        /// Rebuilds the channel from the saved server and port, then replays the saved login. Only
        /// a login result of 1 raises COMException with the returned error text; a 0 from
        /// ProgramLogin's own connection handling lets the caller's retry go ahead.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// User-facing text reporting that the idle session expired and asking the user to log in
        /// again; it is appended to the exception type name for channel failures and timeouts.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Each call replaces com with a fresh channel from ServiceWrapper; the values are kept so
        /// InicializaServer can reconnect to the same endpoint.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_servidor = valueA;
            this.g_puerto = valueB;

            com = new ServiceWrapper<IKPeCowebWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Closes the current channel, but aborts it when faulted, because Close on a channel in
        /// the Faulted state throws. Does nothing if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }
    }
}
