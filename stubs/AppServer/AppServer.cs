// Stand-in: a plain stand-in for the Kactus application server, which can't be had here.
// It hosts IKFdItevaWCF on net.tcp://localhost:PORT/KFdIteva with no database: every
// answer is computed from the request. Run: mono AppServer.exe [port] (default 8090).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using KactusDiscovery;
using KFdItevaBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKFdItevaWCF
    {
        /// Datos y parametros de los proveedores, uno para todas las sesiones
        static readonly ConcurrentDictionary<string, object> Registros = new ConcurrentDictionary<string, object>();
        static readonly ConcurrentDictionary<string, object> Parametros = new ConcurrentDictionary<string, object>();

        string usuario;
        object empresa;

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args.Length > 0 ? int.Parse(args[0]) : 8090);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address + " (Enter para terminar)");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>
        /// Abre el servicio en net.tcp://localhost:puerto/KFdIteva
        /// </summary>
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            KnownTypesBehavior.Aplicar(host.AddServiceEndpoint(typeof(IKFdItevaWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KFdIteva"));
            host.Open();
            return host;
        }

        private void Sesion()
        {
            if (usuario == null)
            {
                throw new FaultException("La sesion no ha ingresado con ProgramLogin");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            if (user == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion();
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("Codigo de programa vacio");
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma.Select(programa => (object)(@"C:\Kactus\" + programa + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            string sentencia = Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            if (sentencia == "")
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { sentencia, empresa };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            Registros[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Sesion();
            object datos;
            if (!Registros.TryGetValue(ProviderName, out datos))
            {
                throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
            }
            RecsOut = 1;
            return datos;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Sesion();
            Parametros[ProviderName] = Params;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Sesion();
            object parametros;
            Parametros.TryGetValue(ProviderName, out parametros);
            return parametros;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Sesion();
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Sesion();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            return string.Join(",", Registros.Keys.Union(Parametros.Keys));
        }
    }
}
