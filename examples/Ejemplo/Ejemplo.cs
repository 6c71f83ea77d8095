// The COM caller's part, as a Delphi MIDAS client does it.
// Run: mono Ejemplo.exe localhost:8090 KFdIteva user password
using System;
using KFdItevaBD;

namespace Ejemplo
{
    class Ejemplo
    {
        static void Main(string[] args)
        {
            using (KFdIteva servidor = new KFdIteva())
            {
                // Host and port, then the service name, of the application server that every later
                // call goes to.
                servidor.Set_Appserver(args[0], args[1]);

                object datos;
                string error;
                // User and password travel as an object array. A result of 0 means the login
                // worked; otherwise error holds the reason, and the calls below would be refused.
                int resultado = servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + resultado + " " + error);
                if (resultado != 0)
                {
                    return;
                }
                Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());

                object ownerData = null;
                int errores;
                // When the server replies null, the caller receives DBNull.Value, so the check
                // below treats DBNull as no rejected records.
                object rechazados = servidor.AS_ApplyUpdates("dspClientes", new byte[] { 150, 25, 224, 189 }, -1, out errores, ref ownerData);
                Console.WriteLine("AS_ApplyUpdates: errores " + errores + ", rechazados " + (rechazados is DBNull ? "ninguno" : rechazados));

                int registros;
                object parametros = DBNull.Value;
                // Reads the same provider back. Against AppServer this returns the bytes just
                // sent, which is why the cast to byte[] holds.
                byte[] paquete = (byte[])servidor.AS_GetRecords("dspClientes", -1, out registros, 0, "", ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + registros + " registro(s), paquete " + BitConverter.ToString(paquete));

                resultado = servidor.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out datos, out error);
                // Against AppServer, datos holds the statement and the company; the company is
                // null here because AsignaEmpresa was never called.
                Console.WriteLine("EjecutarSQL: " + resultado + " " + string.Join(" | ", (object[])datos));
            }
        }
    }
}
