/*
 * Exposes a COM-callable object that relays each call to a remote WCF service over a channel built
 * from a server name and port. Set_Appserver creates the channel and remembers the endpoint, and
 * ProgramLogin sends and keeps the login data, so both run before other calls. Each method turns
 * COM-style arguments (DBNull, untyped object) into the object[] shapes the service contract
 * expects. Faults and other errors become COMException; in several methods a communication error
 * or timeout calls InicializaServer, which rebuilds the channel and replays the login before one
 * retry.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using Midas;

namespace KBpDidepBD
{
	/// <summary>
	/// Registered for COM with a fixed GUID and ProgId and an auto-dual class interface, so COM
	/// clients can bind to its public members either by dispatch or through the vtable.
	/// </summary>
	[ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("2655057A-C9A4-4ADC-B842-2F18C1858490")]
    [ProgId("KBpDidepBD.KBpDidep")]
	public class KBpDidep : IKBpDidep, IAppServer, IDisposable
	{
        
        /// <summary>
        /// Session-timeout text placed after the exception type name in the COMException raised
        /// when some methods hit a timeout, or in a few a communication error, instead of retrying.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
            

            
        #region datos conexion sesion

            /// <summary>
            /// Channel to the remote service; null until the first Set_Appserver call and replaced
            /// by every later one.
            /// </summary>
            ServiceReference.IKBpDidepWCF com;
            /// <summary>
            /// Login input kept by ProgramLogin so InicializaServer can replay the same login after
            /// rebuilding the channel; g_data_out and g_Txterror receive that replayed login's
            /// output, and g_Txterror supplies the message when it fails.
            /// </summary>
            private object g_data_in;
            private object g_data_out;
            private string g_Txterror;
            /// <summary>
            /// Endpoint remembered by Set_Appserver and reused by InicializaServer to build a fresh
            /// channel.
            /// </summary>
            private string g_servidor;
            private string g_puerto;

        #endregion
	
        /// <summary>
        /// Rebuilds the channel from the stored endpoint and repeats the stored login, so it
        /// depends on Set_Appserver and ProgramLogin having run before. A status of 1 becomes a
        /// COMException with the server's error text; any other status, including the 0 that
        /// ProgramLogin returns on communication errors or timeouts, lets the caller go on to its
        /// retry.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            com = new ServiceWrapper<ServiceReference.IKBpDidepWCF>(pStServidor,pStPuerto).Channel;
        }

        private void OnChannelFaulted(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        public KBpDidep()
        {

        }

        /// <summary>
        /// Forwards an update batch; on a communication error or timeout the session is rebuilt and
        /// the call repeated once, and an exception from that retry leaves the catch block
        /// unwrapped, because sibling catch clauses do not handle it.
        /// </summary>
        public object AS_ApplyUpdates (string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
            object toReturn;

            try
            {
                toReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is handed to COM callers as DBNull.Value; any other object passes
                // through unchanged.
                return (toReturn is null) ? DBNull.Value : toReturn;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                toReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (toReturn is null) ? DBNull.Value : toReturn;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                toReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (toReturn is null) ? DBNull.Value : toReturn;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
        
		/// <summary>
		/// Fetches records after normalising CommandText and Params into the string and object[]
		/// the contract requires, retrying once after rebuilding the session on communication
		/// errors or timeouts.
		/// </summary>
		public object AS_GetRecords (string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
            // A null command text is sent as an empty string.
            if (CommandText == null)
			{
				CommandText = "";
			}

			// DBNull parameters become an empty string, which the next step wraps, so the service
			// receives a one-element array holding "".
			if (Params is DBNull)
			{
				Params = "";
			}

			object[] arrParams;
			// An array is passed as is; any other single value, for example 5, is wrapped as new
			// object[] { 5 }.
			if (Params is object[] && !(Params is DBNull))
			{
                arrParams = (object[])Params;
            }
            else
			{
                arrParams = new object[1];
                arrParams[0] = Params;
            }

            object toReturn;
            
            try
            {
                toReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // Params is reset to an empty string after each successful call, so values the
                // service returns in arrParams are not handed back to the caller.
                Params = "";
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                
                toReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                
                toReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
            return toReturn;
        }
        
		/// <summary>
		/// Sends a data request; DBNull becomes a one-element array holding an empty string,
		/// otherwise Data must already be an object[].
		/// </summary>
		public object AS_DataRequest (string ProviderName, object Data)
		{
            object[] arrData;
            
            if (Data is DBNull)
			{
				arrData = new object[1];
				arrData[0] = "";
            }
            else
			{
                // This cast runs outside the try, so a non-array Data escapes as
                // InvalidCastException rather than COMException.
                arrData = (object[])Data;
            }
            
            try
            {
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only a communication error triggers rebuild and retry here; a timeout is
                // reported with the session-timeout text.
                InicializaServer();

                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
        
		/// <summary>
		/// Lists provider names with the AS_DataRequest error mapping: retry after rebuild on
		/// communication errors, session-timeout text on timeouts.
		/// </summary>
		public object AS_GetProviderNames()
		{
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
        
		/// <summary>
		/// Reads provider parameters with the same retry and timeout handling as
		/// AS_GetProviderNames; OwnerData flows in and back out by reference.
		/// </summary>
		public object AS_GetParams (string ProviderName, ref object OwnerData)
		{
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
        
		/// <summary>
		/// Forwards a row request with Row unconverted, unlike the array arguments of other calls;
		/// errors follow the AS_DataRequest pattern.
		/// </summary>
		public object AS_RowRequest (string ProviderName, object Row, int RequestType, ref object OwnerData)
		{

            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Runs a provider command with no reconnect: a communication error is reported with its
        /// own message, a timeout with the session-timeout text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
		
        /// <summary>
        /// Logs in on the current channel and returns the service status; the input is stored
        /// before the cast, so InicializaServer later replays exactly what the caller sent.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                
                // A non-array input fails this cast inside the try and is reported as a
                // COMException carrying only the cast error message.
                object[] arrDataIn = (object[])p_data_in;

                object[] arrDataOUT;
                int result = com.ProgramLogin(arrDataIn, out arrDataOUT, out p_txtError);
                p_data_out = arrDataOUT;
                return result;

            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                // On a communication error or timeout the login reports status 0, sets p_data_out
                // to 0 and puts the exception text in p_txtError instead of throwing.
                p_data_out = 0;
                p_txtError = exception.Message;
                return 0;
            }
            catch (System.TimeoutException exception)
            {
                p_data_out = 0;
                p_txtError = exception.Message;
                return 0;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.Message);
            }
            
		}

		
		/// <summary>
		/// Runs a generic request; DBNull input is sent as a single empty string and other input
		/// must be an object[]. No reconnect is tried: communication errors and timeouts both
		/// become COMExceptions with the session-timeout text.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
            object[] arrData = new object[1];
            
            if (pDataIN is DBNull)
			{
                arrData[0] = "";
            }
            else
			{
                // The initial one-element array is replaced here; the cast is outside the try, so
                // a wrong type surfaces as InvalidCastException.
                arrData = (object[])pDataIN;
            }

            try
            {
                object[] arrDataOUT;
                int resulta = com.Generic(arrData, out arrDataOUT);
                pDataOUT = arrDataOUT;
                return resulta;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                throw new COMException(exception.GetType().FullName + Message);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }

		}
		
		/// <summary>
		/// Returns the server's date and time with no retry; errors become COMException with the
		/// type name and message separated by two spaces.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }

		}

		
		/// <summary>
		/// Forwards the program code to the service; error handling matches BuscarFechaServidor.
		/// </summary>
		public void ActualizarSalidas(string pStCodProg)
		{
			try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
		}

		
		/// <summary>
		/// Sends the program array and user parameters and returns the service's output array; the
		/// input cast is inside the try, so a non-array input becomes a COMException.
		/// </summary>
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{

            try
            {
                object[] arrData = (object[]) pArrPrograma;
                object[] arrDataOUT;
                com.BuscarPathProgramaArreglo(arrData, pStParams, pStTipUsua, pStCodUsua, out arrDataOUT);
                pDataOUT = arrDataOUT;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
		
		/// <summary>
		/// Casts the input to object[] and returns the service's integer result, with the no-retry
		/// error mapping of BuscarFechaServidor.
		/// </summary>
		public int GenerarRMT(object pDataIN)
		{
            try
            {
                object[] arrData = (object[])pDataIN;
                return com.GenerarRMT(arrData);
            }

            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }

        }
		
		/// <summary>
		/// Casts the input to object[] and forwards it without a result; errors follow the
		/// BuscarFechaServidor pattern.
		/// </summary>
		public void AsignaEmpresa(object pDataIN)
		{

            
            try
            {
                object[] arrData = (object[])pDataIN;
                com.AsignaEmpresa(arrData);
            }

            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
		
		/// <summary>
		/// Runs a statement on the service and returns its status, output array and error text;
		/// communication errors and timeouts rebuild the session and repeat the call once.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
            
            try
            {
                object[] arrData = (object[])pDataIN;
                object[] arrDataOUT;
                int result = com.EjecutarSQL(arrData, out arrDataOUT, out pStError);
                pDataOUT = arrDataOUT;
                return result;
            }

            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because arrData from the try block is out of scope in this
                // catch.
                object[] arrData = (object[])pDataIN;
                object[] arrDataOUT;
                int result = com.EjecutarSQL(arrData, out arrDataOUT, out pStError);
                pDataOUT = arrDataOUT;
                return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] arrData = (object[])pDataIN;
                object[] arrDataOUT;
                int result = com.EjecutarSQL(arrData, out arrDataOUT, out pStError);
                pDataOUT = arrDataOUT;
                return result;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
        /// <summary>
        /// Releases the channel if one exists; a faulted channel is aborted, since Close on a
        /// faulted WCF channel throws, and any other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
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
