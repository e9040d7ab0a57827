/*
 * Gives COM clients a client that forwards Midas application-server calls and the IKNmHista calls
 * to a sessionful WCF service through one channel field. Set_Appserver must run first to create
 * the channel. ProgramLogin then stores the login input that InicializaServer replays after a
 * dropped connection. On a CommunicationException, most provider calls and EjecutarSQL rebuild the
 * channel, log in again and repeat the call once. Other failures are rethrown as COMException,
 * except in ProgramLogin, which reports connection errors through its return value. Dispose closes
 * the channel, or aborts it when faulted.
 */
using System;

//Utilidades Conexion
using KactusDiscovery;
using System.ServiceModel;
using KNmHistaBD.ServiceReference; //Referencia a SERVICIO publicado
using System.Runtime.InteropServices;
namespace KNmHistaBD
{
    /// <summary>
    /// AutoDual exposes every public member of the class to COM as a dual interface under this
    /// ProgId. This lets both late-bound and early-bound COM callers reach the AS_ provider
    /// methods.
    /// </summary>
    [Guid ("C4CC61ED-B118-475F-A63D-683D3EECD366"),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    ProgId("KNmHistaBD.KNmHista")]
    public class KNmHista : IKNmHista, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended after the exception's type name for timeouts, and for dropped connections in
        /// methods that do not retry, so the COM caller sees this text instead of the raw transport
        /// error.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Stays null until Set_Appserver runs, so any call before that fails inside its try and
        /// reaches the caller as a COMException. Set_Appserver replaces it on each reconnect.
        /// </summary>
        private ServiceReference.IKNmHistaWCF com;

        /// <summary>
        /// Sets up nothing. Callers must invoke Set_Appserver and then ProgramLogin before any
        /// other call, because the channel, the server names and the stored login input are all set
        /// there.
        /// </summary>
        public KNmHista()
        {
        }


        /// <summary>
        /// Reconnects by building a new channel to the stored server and service, then repeating
        /// the login with the input last passed to ProgramLogin. Only a return of 1 throws here.
        /// ProgramLogin returns 0 on communication or timeout errors, so those pass through and the
        /// caller's retried request goes straight to the new channel.
        /// </summary>
        private void InicializaServer()
        {
                Set_Appserver(g_servidor, g_servicio);
                if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                {
                    throw new COMException(g_Txterror);
                }
            
        }
        /// <summary>
        /// Holds the last login input so InicializaServer can repeat the login. The two fields
        /// below receive that repeated login's output and error text, and nothing else reads them.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;

        #region NM-HISTA

        //----------------------------------------------------

        public  object AS_ApplyUpdates(

          string ProviderName,    //Input
           object Delta,            //Input
           int MaxErrors,        //Input
           out int ErrorCount,    //Output
           ref object OwnerData    //Input(NotSupported)
           )
        {
            try
            {
                 // The service's result goes back unchanged, except that null becomes
                 // DBNull.Value. A COM caller then receives a null variant rather than an empty
                 // one.
                 object objResult = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
                        if (objResult == null)
                        {
                            return DBNull.Value;
                        }
                        else
                        {
                            return objResult;
                        }

            }

            catch (FaultException ex)
            {//Servicio Caido
                // FaultException derives from CommunicationException, so this handler must stay
                // above that one. A fault raised by the service passes its message through without
                // triggering a reconnect.
                throw new System.Runtime.InteropServices.COMException( ex.Message);

            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and sends the same delta once more. If this second attempt
                // throws, the exception leaves the method as is, because the sibling catch clauses
                // do not handle exceptions raised inside a catch block.
                InicializaServer();
                object objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objResult == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return objResult;
                }
            }

            catch (TimeoutException ex)
            {//Tiempo agotado
                // The server may have applied the delta before the reply was late, so a timeout
                // is not retried. The caller gets the session-expired message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                // The text is the exception's full type name joined directly to its message, with
                // no separator between them.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments into the array shape the contract needs, then fetches
        /// records. On a dropped connection or a timeout, it reconnects and asks once more.
        /// </summary>
        public  object AS_GetRecords(
          string ProviderName,  //Input
           int Count,        //Input
           out int RecsOut,           //Input

             int Options,
            string CommandText,
            ref object Params,
            ref object OwnerData)
        {

            // The service always receives a string, so a null command text is sent as empty.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull Params is turned into "" so the next step wraps it. The DBNull test of the
            // next condition therefore always holds when reached.
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] objParams;
            // Wraps a single non-array value in a one-element array. For example, a DBNull Params
            // has already become "" and is sent as { "" }, and a null Params is sent as { null }.
            // An object[] passes through unchanged.
            if (!(Params is object[]) && !(Params is System.DBNull))
            {
                objParams = new object[1] { Params };
            }
            else
            {
                // Only an object[] reaches this cast, because DBNull was replaced above.
                objParams = (object[])Params;
            }

            try
            {
                // The service may change objParams through ref, but Params is then set to "". No
                // parameter values flow back to the COM caller, on either the first call or a
                // retry.
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return objResult;
            }
            catch (FaultException ex)
            {
              
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return objResult;
            }
            catch (TimeoutException)
            {//Tiempo agotado
                // Unlike AS_ApplyUpdates and AS_DataRequest, a timeout here also leads to a
                // reconnect and one more request with the same arguments.
                InicializaServer();
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return objResult;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public  object AS_DataRequest(
          string ProviderName,  //Input
           object Data    //Input/output

           )
        {

            // Data must be DBNull or an object[]. The cast runs before the try, so any other type
            // leaves as an InvalidCastException rather than a COMException.
            object[] objDatos;
            if (!(Data is System.DBNull))
            {
                objDatos = (object[])Data;
            }
            else
            {
                // DBNull is sent as a one-element array holding an empty string, the same shape
                // that Generic uses.
                objDatos = new object[1] { "" };
            }

            try
            {
                return com.AS_DataRequest(ProviderName, objDatos);
            }
            catch (FaultException ex)
            {
         
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Rebuilds the channel and repeats the request once. A second failure is not
                // caught here.
                return com.AS_DataRequest(ProviderName, objDatos);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                // Unlike AS_GetRecords, a timeout here is not retried. The caller gets the
                // session-expired message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

            }
        }

        public  object AS_GetProviderNames()
        {
            try
            {
                // The service's result is returned unchanged, with no null-to-DBNull step like the
                // one in AS_ApplyUpdates.
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {//Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Rebuilds the channel and asks once more. Timeouts, handled below, are not
                // retried.
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);

            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

            }

        }

        public  object AS_GetParams(
            string ProviderName,    //Input
             ref object OwnerData    //Input/Output(NotSupported)
             )
        {
            try
            {
                // OwnerData travels to the service and back by ref, so the caller sees whatever
                // value the service leaves in it.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {//Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Same single retry after a reconnect as the other read calls.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);

            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

            }

        }

        public  object AS_RowRequest(
          string ProviderName,    //Input
           object Row,            //Input
           int RequestType,        //Input
           ref object OwnerData    //Input/Output(NotSupported)
           )
        {
            try
            {
                // Row and RequestType are passed through without any check or conversion.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {//Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Rebuilds the channel and repeats the row request once with the same arguments.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);

            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

            }
        }


        public  void AS_Execute(
          string ProviderName,    //Input
           string CommandText,    //Input
           ref object Params,        //Input
           ref object OwnerData    //Input(NotSupported)
           )
        {
            try
            {
                // Params and OwnerData come back by ref exactly as the service leaves them.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {//Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other provider calls, a dropped connection is not followed by a
                // reconnect. Its message goes to the caller unchanged.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);

            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

            }
        }
        //----------------------------------------------------
        //----------------------------------------------------

        public  int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so InicializaServer can replay this login even if this
                // attempt fails.
                g_data_in = p_data_in;
                object[] objDatosOut;
                // p_data_in must be an object[]. Any other type throws InvalidCastException, which
                // the last handler turns into a COMException.
                int resultado = com.ProgramLogin((Object[])p_data_in, out objDatosOut, out p_txtError);
                p_data_out = objDatosOut;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection failures and timeouts are not thrown. The output is set to 0, the
                // message goes to p_txtError and 0 is returned, a value that InicializaServer does
                // not treat as a failed login.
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
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public  int Generic(
    Object pDataIN, //Input
      out Object pDataOUT //Output
)
        {

            Object[] objDatos;
            // DBNull is sent as { "" }, and any other value must be an object[]. The cast runs
            // before the try, so another type does not become a COMException.
            if (pDataIN is System.DBNull)
            {
                objDatos = new object[1] { "" };
            }
            else
            {
                objDatos = (object[])pDataIN;
            }
            try
            {
                object[] objDatosOut;
                // The boxed output array and the service's int result are handed to the caller
                // unchanged.
                int resultado = com.Generic(objDatos, out objDatosOut);
                pDataOUT = objDatosOut;
                return resultado;
            }
            catch (FaultException ex)
            {
                //Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A dropped connection is reported with the session-expired text and is not
                // retried.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

            }

        }



        public  System.DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the DateTime that the service sends, with no conversion.
                return com.BuscarFechaServidor();

            }
            catch (FaultException ex)
            {//Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, the type name and the message are joined by two spaces, unlike in
                // the provider calls above.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }

        }

        public  void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Forwards the code unchanged and returns nothing. Failures surface only as
                // COMException.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {//Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }
        }

        public  void BuscarPathProgramaArreglo(
    object pArrPrograma,//Input
    string pStParams, //Input
        string pStTipUsua, //Input
        string pStCodUsua,
            out object pDataOUT)
        {
            try
            {
                object[] objDatosOut;

                // pArrPrograma must be an object[]. The three strings pass through unchanged, and
                // the service's output array is returned boxed in pDataOUT.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out objDatosOut);
                pDataOUT = objDatosOut;
            }
            catch (FaultException ex)
            {
                //Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }
        }

        public  int GenerarRMT(
    Object pDataIN //Input
)
        {
            try
            {
                // The int result from the service is returned directly. pDataIN must be an
                // object[].
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                //Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }
        }

        public  void AsignaEmpresa(
    Object pDataIN //Input
)
        {
            try
            {
                // pDataIN must be an object[]. An InvalidCastException from this cast is caught
                // below as a general error.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {//Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The only IKNmHista call that reconnects and retries once on a dropped session. A timeout
        /// is reported with the session-expired message. pDataIN must be an object[].
        /// </summary>
        public  int EjecutarSQL(

    Object pDataIN,//Input

    out Object pDataOUT,

    out String pStError)
        {
            try
            {
                object[] objDatosOut;
                // Both outputs come from the service. pStError is set by the service, not by this
                // method.
                int resultado = com.EjecutarSQL((object[])pDataIN, out objDatosOut, out pStError);
                pDataOUT = objDatosOut;
                return resultado;
            }
            catch (FaultException ex)
            {
                //Servicio Caido
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                    // Rebuilds the channel, logs in again and runs the same input once more. The
                    // outputs and the result then come from this second call.
                    InicializaServer();
                    object[] objDatosOut;

                    int resultado = com.EjecutarSQL((object[])pDataIN, out objDatosOut, out pStError);
                    pDataOUT = objDatosOut;
                    return resultado;
              
            }
            catch (TimeoutException ex)
            {//Tiempo agotado
                // The server may have run the statements before the reply was late, so a timeout
                // is not retried.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }
        }

        public void Set_Appserver(string servidor, string servicio)
        {
              // Stored so that InicializaServer can rebuild the channel to the same endpoint
              // later.
              g_servidor = servidor;
              g_servicio = servicio;
              // On the first call com is still null, so there is nothing to discard.
              if (com != null)
              {
                  // The replaced channel may be faulted, so it is aborted rather than closed.
                  ((IClientChannel)com).Abort();
              }
        // The new channel comes from a ServiceWrapper created for the two names, and every later
        // call uses it.
        com = new ServiceWrapper<IKNmHistaWCF>(servidor,servicio).Channel;

        }

        /// <summary>
        /// Written only by Set_Appserver and read by InicializaServer when it reconnects.
        /// </summary>
        string g_servidor, g_servicio;

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Ends the session. A faulted channel cannot be closed cleanly, so it is aborted. If
        /// Set_Appserver never ran, com is null and nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel canal = (IClientChannel)com;
                if (canal.State == CommunicationState.Faulted)
                {
                    canal.Abort();
                }
                else
                {
                    // Close tells the sessionful service to end its session, unlike Abort, which
                    // simply drops the channel.
                    canal.Close();
                }
            }
        }
    }

    #endregion


}
