/*
 * Exposes a COM class, registered under a fixed GUID and ProgId, that forwards calls to a remote
 * WCF service through one session-bound channel held in com. Set_Appserver must run before any
 * forwarding call, because it creates that channel and records the server and port. ProgramLogin
 * records its input so the session can later be rebuilt. Each method turns COM variants into the
 * object arrays the service contract expects, then maps service faults and other errors to
 * COMException for the COM caller. Several methods react to a dropped channel or a timeout by
 * rebuilding the channel, repeating the stored login and retrying the call once, and Dispose
 * closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPplesBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("CFBC28F5-BCEB-4C03-A61F-7F7A6F40FC0D")]
    [ProgId("KNmPplesBD.KNmPples")]
    public class KNmPples : KNmPplesBD.IKNmPples, Midas.IAppServer, System.IDisposable
    {
        /// <summary>
        /// Channel to the WCF service, null until Set_Appserver runs. A forwarding method called
        /// before that hits a NullReferenceException inside its try, and its general catch turns it
        /// into a COMException.
        /// </summary>
        ServiceReference.IKNmPplesWCF com;
        /// <summary>
        /// Last input given to ProgramLogin, which InicializaServer replays to log in again on a
        /// new channel. g_data_out and g_Txterror only receive the outputs of that replay.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Used instead of the exception's own text for most timeouts, and for communication errors
        /// in several methods that do not retry. It tells the user that the inactivity time was
        /// exceeded and asks them to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Server and port from the last Set_Appserver call, kept so InicializaServer can build a
        /// fresh channel to the same endpoint.
        /// </summary>
        private string g_servidor;
        private string g_puerto; 


        public KNmPples()
        {

        }
        #region "Funciones para iniciar el servidor"

        /// <summary>
        /// Rebuilds the channel to the stored server and port, then repeats the stored login on it
        /// so the retried call runs in a new session. A return of 1 from ProgramLogin is raised as
        /// a COMException carrying its error text. A login that itself meets a communication error
        /// or timeout returns 0, so nothing is thrown here and the caller goes on to its retry.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;

            // Every forwarding method reads this field, so assigning it here also redirects the
            // calls that are retried after a reconnect.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmPplesWCF>(pStServidor, pStPuerto).Channel;
        }
        #endregion

        #region "Funciones estandar de AppServer"

        #region "AS_ApplyUpdates "
        /// <summary>
        /// Sends a delta of changes to the named provider. A FaultException keeps the service's
        /// message. A communication error or a timeout triggers InicializaServer and one repeat of
        /// the call. Any exception from that repeat propagates unwrapped, because it is thrown
        /// inside a catch block and the sibling handlers do not see it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object lObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply becomes DBNull.Value, so the COM caller receives a Null variant
                // rather than a null reference.
                return (lObj == null) ? System.DBNull.Value : lObj;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object lObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (lObj == null) ? System.DBNull.Value : lObj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object lObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (lObj == null) ? System.DBNull.Value : lObj;
            }
            catch (Exception ex)
            {
                // Other exceptions are reported as the full type name followed directly by the
                // message, with no separator between them.
                throw new COMException(ex.GetType().FullName + ex.Message);

            }
        }
        #endregion

        #region "AS_GetRecords "
        /// <summary>
        /// Normalises the COM arguments before calling the service: a null CommandText becomes an
        /// empty string, and Params is turned into the object[] that the contract's ref parameter
        /// requires.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            // DBNull is replaced by an empty string, which then takes the wrapping branch below.
            // As a result, Params = DBNull is sent as a one-element array holding an empty string.
            if (Params is System.DBNull)
                Params = "";

            object[] lParams;

            // An object[] is passed through unchanged. Any other value is wrapped in a one-element
            // array; for example, the integer 5 is sent as {5}.
            if (!(Params is System.DBNull) && Params is object[])
            {
                lParams = (object[])Params;
            }
            else
            {
                lParams = new object[1];
                lParams[0] = Params;
            }
            try
            {
                object lObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                // Params is reset to an empty string after the call, so the COM caller gets back
                // an empty string through this ref argument instead of the array exchanged with
                // the service.
                Params = "";
                return lObj;
            }

            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single reconnect and retry as in AS_ApplyUpdates. It reuses the already
                // normalised lParams, and the retry's own exceptions propagate unwrapped.
                InicializaServer();
                object lObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return lObj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object lObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return lObj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);

            }

        }
        #endregion

        #region "AS_DataRequest "
        /// <summary>
        /// Forwards a data request to the named provider. Only a communication error leads to a
        /// reconnect and one retry. A timeout is reported as its type name followed by the
        /// inactivity message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] lObjectArray;

            // DBNull is sent as a one-element array holding an empty string. Any other value is
            // cast to object[] before the try, so a non-array input raises InvalidCastException to
            // the caller rather than a COMException.
            if (!(Data is System.DBNull))
            {
                lObjectArray = (object[])Data;
            }
            else
            {
                lObjectArray = new object[1];
                lObjectArray[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, lObjectArray);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, lObjectArray);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);

            }
        }
        #endregion

        #region "AS_GetProviderNames "
        /// <summary>
        /// Uses the same error handling as AS_DataRequest: a communication error leads to a
        /// reconnect and one retry, and a timeout gives the inactivity message.
        /// </summary>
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
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);

            }
        }
        #endregion

        #region "AS_GetParams "
        /// <summary>
        /// Same reconnect-on-communication-error and timeout handling as AS_GetProviderNames.
        /// OwnerData is passed by reference in both the first call and the retry.
        /// </summary>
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
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);

            }
        }
        #endregion

        #region "AS_RowRequest "
        /// <summary>
        /// Same error handling as AS_GetParams. Row and RequestType go to the service unchanged.
        /// </summary>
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
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);

            }
        }
        #endregion

        #region "AS_Execute "
        /// <summary>
        /// Runs a command on the named provider with no retry. A communication error is passed on
        /// with its own message, and a timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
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
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #endregion

        #region "Funciones KNmEmpl"

        #region "ProgramLogin "
        /// <summary>
        /// Function que retorna el menú y realiza la validación del ingreso al sistema.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so InicializaServer can replay exactly this input after
                // a reconnect, even when this login attempt fails.
                g_data_in = p_data_in;
                // The input must be an object array. Any other value, DBNull included, fails the
                // cast and reaches the general catch, which turns it into a COMException with the
                // cast error's message.
                object[] lTmpParams = (object[])p_data_in;
                object[] lDatosSalida;
                int retValor = com.ProgramLogin(lTmpParams, out lDatosSalida, out p_txtError);
                p_data_out = lDatosSalida;
                return retValor;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication errors and timeouts do not throw. The method returns 0, sets
                // p_data_out to the integer 0 and puts the exception text in p_txtError, so the
                // return value alone does not tell these apart from a 0 returned by the service.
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
        #endregion

        #region "Generic "
        /// <summary>
        /// Forwards a generic request with no retry. Communication errors and timeouts both become
        /// a COMException holding the exception type name followed by the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] lTmpParams;
            // DBNull becomes a one-element array holding an empty string. Other values are cast to
            // object[] outside the try, so a non-array input raises InvalidCastException
            // unwrapped.
            if (pDataIN is System.DBNull)
            {
                lTmpParams = new object[1];
                lTmpParams[0] = "";
            }
            else
            {
                lTmpParams = (object[])pDataIN;
            }
            try
            {
                object[] lDatosSalida;
                int retValor = com.Generic(lTmpParams, out lDatosSalida);
                pDataOUT = lDatosSalida;
                return retValor;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "BuscarFechaServidor "
        /// <summary>
        /// Function que retorna la fecha del servidor (Fecha Actual) .
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // No retry here. Communication errors and timeouts report the type name, two
                // spaces and the inactivity message, and other errors use two spaces before their
                // own message.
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
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "ActualizarSalidas "
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Same error mapping as BuscarFechaServidor: no retry, and the inactivity message
                // for communication errors and timeouts.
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
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "BuscarPathProgramaArreglo  "
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast happens inside the try, so a non-array program list becomes a
                // COMException whose text begins with the InvalidCastException type name.
                object[] lTmpProg = (object[])pArrPrograma;

                object[] lDatosSalida;
                com.BuscarPathProgramaArreglo(lTmpProg, pStParams, pStTipUsua, pStCodUsua, out lDatosSalida);
                pDataOUT = lDatosSalida;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "GenerarRMT  "
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Cast inside the try, as in BuscarPathProgramaArreglo. The service's integer
                // result is returned unchanged.
                object[] lTmpParams = (object[])pDataIN;
                return com.GenerarRMT(lTmpParams);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "AsignaEmpresa   "
        /// <summary>
        /// Procedimiento que Asigna la empresa
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Cast inside the try, so bad input is reported as a COMException. The error
                // mapping is the same as in BuscarFechaServidor.
                object[] lTmpParams = (object[])pDataIN;
                com.AsignaEmpresa(lTmpParams);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "EjecutarSQL  "
        /// <summary>
        /// Function que Ejectuta un Statement ya sea Insert, Update o Delete de DB.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            // Forwards a statement to the service and returns its integer result, output array and
            // error text. As in AS_ApplyUpdates, a communication error or a timeout leads to
            // InicializaServer and one retry, and exceptions from that retry are not wrapped.
            object[] lTmpParams;
            object[] lDatosSalida;
            int retValor;
            try
            {
                lTmpParams = (object[])pDataIN;
                retValor = com.EjecutarSQL(lTmpParams, out lDatosSalida, out pStError);
                pDataOUT = lDatosSalida;
                return retValor;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because lTmpParams is not definitely assigned inside a
                // catch block. If the first cast had failed, control would have gone to the
                // general catch, not to this one.
                lTmpParams = (object[])pDataIN;
                retValor = com.EjecutarSQL(lTmpParams, out lDatosSalida, out pStError);
                pDataOUT = lDatosSalida;
                return retValor;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                lTmpParams = (object[])pDataIN;
                retValor = com.EjecutarSQL(lTmpParams, out lDatosSalida, out pStError);
                pDataOUT = lDatosSalida;
                return retValor;
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #endregion

        #region "Funciones genericas"
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Aborts a faulted channel, since closing a faulted WCF channel throws, and closes it
        /// gracefully in any other state. When Set_Appserver was never called, com is null and
        /// nothing is done.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((System.ServiceModel.IClientChannel)com).Abort();
                else
                    ((System.ServiceModel.IClientChannel)com).Close();
            }
        }

        #endregion

    }

}
