using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KFdItevaBD.ServiceReference;

namespace KFdItevaBD
{
    /// <summary>
    /// Interface for any external client to use the WCF service methods
    /// </summary>
    /// 
    [Guid("C690445C-DBA6-4B8F-B7C3-E123AF94E3FB")]
    [ComVisible(true)]
    public interface IKFdIteva
    {
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        System.DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        
    }

    [Guid("6DCA10F5-E71C-428D-B2D0-8E57480E74D4"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ComVisible(true),
    ProgId("KFdItevaBD.KFdIteva")]
    public class KFdIteva : IKFdIteva, Midas.IAppServer, IDisposable
    {

        private IKFdItevaWCF com;
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        string g_valueA;
        string g_valueB;

        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        

        public KFdIteva()
        {

        }

        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        /// Connects to the application server that provides the company's services
        /// 
        public void Set_Appserver(string valueA, string valueB)
        {
            //Guardar constructor
            g_valueA = valueA;
            g_valueB = valueB;

            com = new ServiceWrapper<IKFdItevaWCF>(valueA, valueB).Channel;
        }
        #region Servidor Asp.net con MIDAS

        /// <summary>
        /// Apply update data to Business Oject.
        /// </summary>
        /// <param name="ProviderName">The name of the provider.</param>
        /// <param name="Delta">Data to make changes on (as OleVariant from VB).</param>
        /// <param name="MaxErrors">Specifies the maximum number of update errors to encounter before the EDataSetProvider component stops updating records and returns control.</param>
        /// <param name="ErrorCount">ErrorCount returns the number of update errors encountered.</param>
        /// <param name="OwnerData">Name/value pairs that must be passed to the provider</param>
        /// <returns>Rejected updates in OleVariant.</returns>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object rechazados;
            try
            {
                rechazados = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (rechazados == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rechazados;
                }
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                //COMUNICCATION
                InicializaServer();
                rechazados = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rechazados == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rechazados;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                rechazados = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rechazados == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rechazados;
                }
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Gets records from AppServer.
        /// </summary>
        /// <param name="ProviderName">The name of the provider.</param>
        /// <param name="Count">Identifies the number of records that the caller expects to get back</param>
        /// <param name="RecsOut">Identifies the number of records returned to the caller</param>
        /// <param name="Options">Identifies which GetRecords options should apply</param>
        /// <param name="CommandText">The parameter passes a command text (that is an option selected in the dataset component's Command Type),or it passes a null string.</param>
        /// <param name="Params">An array of input parameters passed in</param>
        /// <param name="OwnerData">Name/value pairs that must be passed to the provider</param>
        /// <returns>Data that represent a set of records.</returns>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }
            object[] g_params;
            if (!(Params is Object[]) || Params is DBNull)
            {
                g_params = new object[1];
                g_params[0] = Params;
            }
            else
            {
                g_params = (object[])Params;
            }

            try
            {
                object registros = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_params, ref OwnerData);

                Params = "";
                return registros;

            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                //COMUNICCATION
                InicializaServer();
                object registros = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_params, ref OwnerData);
                Params = "";
                return registros;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object registros = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref g_params, ref OwnerData);
                Params = "";
                return registros;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Executes a method as defined by ProviderName and Data.   
        /// </summary>
        /// <param name="ProviderName">The name of the provider.</param>
        /// <param name="Data">User method defined parameters.</param>
        /// <returns></returns>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] g_Data;
            if (!(Data is DBNull))
            {
                g_Data = (object[])Data;
            }
            else
            {
                g_Data = new object[1];
                g_Data[0] = "";
            }

            try
            {

                return com.AS_DataRequest(ProviderName, g_Data);

            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                //COMUNICCATION
                InicializaServer();
                return com.AS_DataRequest(ProviderName, g_Data);
            }
            catch (TimeoutException e)
            {
                //TIMEOUT
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Get the provider names contained in the component.  
        /// </summary>
        /// <returns>The names of the remote providers as an variant type string</returns>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                //COMUNICCATION
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Gets the native parameter definition of the specified stored procedure.
        /// </summary>
        /// <param name="ProviderName">The name of the provider.</param>
        /// <param name="OwnerData">Name/value pairs that must be passed to the provider</param>
        /// <returns>An OleVariant that represents an array of OleVariant arrays that match the number and types of parameters in the specified stored procedure. The parameter fields in the arrays are sized appropriately.</returns>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                //COMUNICCATION
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Provides row-level access. Not all providers support AS_RowRequest. Calling the AS_RowRequest method is the same as calling an overloaded version of the Execute method that provides specific support for providers that know how to handle individual rows of the Data parameter
        /// </summary>
        /// <param name="ProviderName">The name of the provider</param>
        /// <param name="Row">Contains the row data to be passed to the server</param>
        /// <param name="RequestType">Specifies what type of processing the AppServer component should perform</param>
        /// <param name="OwnerData">Name/value pairs that must be passed to the provider</param>
        /// <returns>Returns the row that comes back from the AppServer, if any. If the provider does not support a RowRequest, it should return an empty row.</returns>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                //COMUNICCATION
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The method is used to execute a provider command without returning any values. Execute is typically used to execute specific SQL commands, particularly data manipulation statements like INSERT, DELETE, and UPDATE.
        /// </summary>
        /// <param name="ProviderName">The name of the provider.</param>
        /// <param name="CommandText">The parameter passes a command text (that is an option selected in the dataset component's Command Type),or it passes a null string.</param>
        /// <param name="Params">An array of input parameters passed in.</param>
        /// <param name="OwnerData">Name/value pairs that must be passed to the provider</param>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region Servidor Kactus

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                this.g_data_in = p_data_in;
                object[] g_salida;
                int resultado = com.ProgramLogin((object[])p_data_in, out g_salida, out p_txtError);
                p_data_out = g_salida;
                return resultado;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }

        }

        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] g_pDataIN;

            if (pDataIN is DBNull)
            {
                g_pDataIN = new object[1];
                g_pDataIN[0] = "";
            }
            else
            {
                g_pDataIN = (object[])pDataIN;
            }
            try
            {
                object[] g_salida;
                int resultado = com.Generic(g_pDataIN, out g_salida);
                pDataOUT = g_salida;
                return resultado;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] g_salida;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out g_salida);
                pDataOUT = g_salida;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] g_pDataOUT;
                int resultado = com.EjecutarSQL((object[])pDataIN, out g_pDataOUT, out pStError);
                pDataOUT = g_pDataOUT;
                return resultado;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] g_pDataOUT;
                int resultado = com.EjecutarSQL((object[])pDataIN, out g_pDataOUT, out pStError);
                pDataOUT = g_pDataOUT;
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] g_pDataOUT;
                int resultado = com.EjecutarSQL((object[])pDataIN, out g_pDataOUT, out pStError);
                pDataOUT = g_pDataOUT;
                return resultado;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion

        #region Eventos del canal

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion

        //Metodos Internos de la clase
        public void Dispose()
        {
            if (com != null)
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

namespace KFdItevaBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKFdItevaWCF", SessionMode = System.ServiceModel.SessionMode.Required)]
    //Interface WCF 
    //Esta sera la interface que representara nuestro servicio WCF
    public interface IKFdItevaWCF
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKFdItevaWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AS_GetRecords", ReplyAction = "http://kactus/IKFdItevaWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AS_DataRequest", ReplyAction = "http://kactus/IKFdItevaWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKFdItevaWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AS_GetParams", ReplyAction = "http://kactus/IKFdItevaWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AS_RowRequest", ReplyAction = "http://kactus/IKFdItevaWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AS_Execute", ReplyAction = "http://kactus/IKFdItevaWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/ProgramLogin", ReplyAction = "http://kactus/IKFdItevaWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/Generic", ReplyAction = "http://kactus/IKFdItevaWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKFdItevaWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKFdItevaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKFdItevaWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/GenerarRMT", ReplyAction = "http://kactus/IKFdItevaWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKFdItevaWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKFdItevaWCF/EjecutarSQL", ReplyAction = "http://kactus/IKFdItevaWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);


    }
}
