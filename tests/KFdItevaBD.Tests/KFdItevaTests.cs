/*
 * Drives KFdIteva through each call a COM client makes, against a Servidor hosted in this process.
 * xUnit builds a new instance for each test, so the constructor opens a fresh host on a free
 * loopback port, and Dispose closes both the client and the host. Most tests call Conectar first,
 * because Servidor faults on any call but ProgramLogin in a session that has not logged in.
 * Servidor keeps provider data in static dictionaries shared by all tests, so each test uses its
 * own provider name.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KFdItevaBD.Tests
{
    /// Drives KFdIteva as a COM caller does, against the stand-in server hosted in this process.
    public class KFdItevaTests : IDisposable
    {
        /// <summary>
        /// ReiniciarServidor reuses this port, so the reopened host answers at the address KFdIteva
        /// already holds.
        /// </summary>
        readonly int puerto;
        ServiceHost host;
        readonly KFdIteva servidor = new KFdIteva();
        object datos;
        string error;
        object ownerData;

        public KFdItevaTests()
        {
            // Port 0 asks the system for any free port. The listener is stopped before
            // Servidor.Abrir so that the host can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = Servidor.Abrir(puerto);
        }

        public void Dispose()
        {
            servidor.Dispose();
            host.Close();
        }

        /// <summary>
        /// Returns ProgramLogin's result and leaves its out values in datos and error for the
        /// asserts.
        /// </summary>
        int Conectar(string usuario, string clave)
        {
            servidor.Set_Appserver("localhost:" + puerto, "KFdIteva");
            return servidor.ProgramLogin(new object[] { usuario, clave }, out datos, out error);
        }

        /// <summary>
        /// The new host has no logged-in sessions, but Servidor's static Registros and Parametros
        /// keep their contents.
        /// </summary>
        void ReiniciarServidor()
        {
            host.Close();
            host = Servidor.Abrir(puerto);
        }

        [Fact]
        public void ConectaEIngresa()
        {
            Assert.Equal(0, Conectar("ana", "clave"));
            Assert.Equal(new object[] { "ana" }, datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void LoginRechazadoDevuelveUnoYSuErrorTambienAlReconectar()
        {
            // Empty credentials make Servidor return 1 with a message, not throw a fault.
            Assert.Equal(1, Conectar("", "clave"));
            Assert.Equal("Usuario o clave vacios", error);

            ReiniciarServidor();
            // The restarted host needs a new session, so the test expects KFdIteva to repeat the
            // failed login and raise its error text as a COMException.
            COMException e = Assert.Throws<COMException>(() => servidor.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal("Usuario o clave vacios", e.Message);

            host.Close();
            // With no host listening, the test expects ProgramLogin to report the failure as 1
            // with a non-empty error instead of throwing.
            Assert.Equal(1, servidor.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Generic()
        {
            Conectar("ana", "clave");
            Assert.Equal(2, servidor.Generic(new object[] { "A", 7 }, out datos));
            Assert.Equal(new object[] { "A", 7 }, datos);
        }

        [Fact]
        public void DBNullViajaComoArregloVacio()
        {
            Conectar("ana", "clave");
            // Servidor.Generic echoes its input and returns its length. The results 1 and { "" }
            // therefore show that DBNull reaches the server as a one-element array holding an
            // empty string.
            Assert.Equal(1, servidor.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
            Assert.Equal(new object[] { "" }, servidor.AS_DataRequest("dspDBNull", DBNull.Value));

            int errores, registros;
            servidor.AS_ApplyUpdates("dspDBNull", new byte[] { 1 }, -1, out errores, ref ownerData);
            object parametros = DBNull.Value;
            Assert.Equal(new byte[] { 1 }, servidor.AS_GetRecords("dspDBNull", -1, out registros, 0, null, ref parametros, ref ownerData));
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Conectar("ana", "clave");
            Assert.InRange(servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Conectar("ana", "clave");
            servidor.ActualizarSalidas("NOMINA");
        }

        [Fact]
        public void FaltaDelServidorLlegaComoCOMExceptionConSuMensaje()
        {
            Conectar("ana", "clave");
            // An empty program code makes Servidor throw a FaultException, which the caller is
            // expected to see as a COMException with the same message.
            Assert.Equal("Codigo de programa vacio", Assert.Throws<COMException>(() => servidor.ActualizarSalidas("")).Message);
            int registros;
            object parametros = new object[0];
            // No test stores anything under dspNunca, so TryGetValue fails and Servidor faults.
            COMException e = Assert.Throws<COMException>(() => servidor.AS_GetRecords("dspNunca", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal("El proveedor dspNunca no tiene datos", e.Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Conectar("ana", "clave");
            servidor.BuscarPathProgramaArreglo(new object[] { "NOMINA", "CONTA" }, "/p", "A", "ana", out datos);
            Assert.Equal(new object[] { @"C:\Kactus\NOMINA.exe /p", @"C:\Kactus\CONTA.exe /p" }, datos);
        }

        [Fact]
        public void GenerarRMT()
        {
            Conectar("ana", "clave");
            Assert.Equal(3, servidor.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AsignaEmpresaLaVeEjecutarSQL()
        {
            Conectar("ana", "clave");
            servidor.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, servidor.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // empresa is a per-session field, so it only shows here if both calls ran in the same
            // session.
            Assert.Equal(new object[] { "SELECT 1", "EMP01" }, datos);
        }

        [Fact]
        public void ApplyUpdatesYGetRecordsDevuelvenElPaquete()
        {
            Conectar("ana", "clave");
            int errores, registros;
            // Servidor returns null here; the test expects the caller to receive DBNull.Value.
            Assert.Equal(DBNull.Value, servidor.AS_ApplyUpdates("dspPaquete", new byte[] { 150, 25, 224 }, -1, out errores, ref ownerData));
            object parametros = new object[] { "p" };
            Assert.Equal(new byte[] { 150, 25, 224 }, servidor.AS_GetRecords("dspPaquete", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal(1, registros);
            // The test expects the ref Params to come back as an empty string.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void ExecuteYGetParams()
        {
            Conectar("ana", "clave");
            object parametros = new object[] { new object[] { "CODIGO", 5 } };
            servidor.AS_Execute("dspParams", "UPDATE T", ref parametros, ref ownerData);
            // AS_Execute stores Params in the static Parametros, and AS_GetParams reads it back
            // with the nested array intact.
            Assert.Equal(new object[] { new object[] { "CODIGO", 5 } }, servidor.AS_GetParams("dspParams", ref ownerData));
        }

        [Fact]
        public void RowRequest()
        {
            Conectar("ana", "clave");
            Assert.Equal(new object[] { 1, "fila" }, servidor.AS_RowRequest("dspFila", new object[] { 1, "fila" }, 2, ref ownerData));
        }

        [Fact]
        public void DataRequest()
        {
            Conectar("ana", "clave");
            Assert.Equal(new object[] { "dato" }, servidor.AS_DataRequest("dspDato", new object[] { "dato" }));
        }

        [Fact]
        public void GetProviderNames()
        {
            Conectar("ana", "clave");
            object parametros = new object[0];
            servidor.AS_Execute("dspNombre", "", ref parametros, ref ownerData);
            // Names from other tests share the static dictionaries, so the test checks only that
            // this name is in the list.
            Assert.Contains("dspNombre", ((string)servidor.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void ReconectaEIngresaDeNuevo()
        {
            Conectar("ana", "clave");
            int errores, registros;
            servidor.AS_ApplyUpdates("dspReconecta", new byte[] { 9 }, -1, out errores, ref ownerData);

            ReiniciarServidor();
            object parametros = DBNull.Value;
            // The bytes survive the restart because Registros is static. The call can succeed only
            // if KFdIteva opened a new session and logged in again, because Sesion faults
            // otherwise.
            Assert.Equal(new byte[] { 9 }, servidor.AS_GetRecords("dspReconecta", -1, out registros, 0, "", ref parametros, ref ownerData));

            ReiniciarServidor();
            Assert.Equal(0, servidor.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            Conectar("ana", "clave");
            servidor.Dispose();
            // After Dispose, the test expects a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => servidor.BuscarFechaServidor()).Message);
        }
    }
}
