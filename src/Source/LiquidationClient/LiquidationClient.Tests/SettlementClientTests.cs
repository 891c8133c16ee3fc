/*
 * Exercises SettlementClient end to end over net.tcp against the KactusServer service hosted in
 * this test process. xUnit builds a new instance per test, so each test gets its own host on a
 * free port, its own client and a new server session with no user, company or MIDAS providers;
 * most tests therefore call Login first. The assertions check both the client's mapping of values
 * (DBNull, faults as COMException) and the state the service keeps between calls of one session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace LiquidationClient.Tests
{
    /// <summary>
    /// Llama a SettlementClient como su cliente COM, contra el servidor stand-in alojado en este proceso
    /// </summary>
    public class SettlementClientTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;
        private readonly SettlementClient cliente = new SettlementClient();
        private object datos;
        private string error;

        public SettlementClientTests()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped right away so the
            // host can bind that same port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KactusServer.Program.Abrir(puerto);
            cliente.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            // Abort tears the host down without waiting for open sessions. ConexionCaida replaces
            // host, so this aborts whichever host is current.
            host.Abort();
        }

        private void Login()
        {
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuarioOErrorConClaveVacia()
        {
            // An empty password gives code 1 with the service's message in error, and the same
            // client can still log in afterwards.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana", "" }, out datos, out error));
            Assert.Equal("Usuario o clave vacios", error);
            Login();
            Assert.Equal(new object[] { "ana" }, (object[])datos);
        }

        [Fact]
        public void EjecutarSQL_DevuelveEcoConLaEmpresaAsignada()
        {
            Login();
            cliente.AsignaEmpresa(new object[] { "07" });
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // The echo shows that the user from Login and the company from AsignaEmpresa are kept
            // in the server session across calls.
            Assert.Equal(new object[] { "ana", "07", "SELECT 1" }, (object[])datos);
        }

        [Fact]
        public void Procesar_ProgresoLlegaA100()
        {
            Login();
            Assert.Equal(0, cliente.Procesar(new object[] { "E1", "E2" }, out datos, out error));
            object[] id = (object[])datos;
            cliente.Progreso(id, out datos, out error);
            // Two items mean two steps, and each Progreso call advances one: 1*100/2 = 50, then
            // 2*100/2 = 100.
            Assert.Equal(50, ((object[])datos)[0]);
            cliente.Progreso(id, out datos, out error);
            Assert.Equal(100, ((object[])datos)[0]);
        }

        [Fact]
        public void GenerarRMT_DevuelveLineas()
        {
            Login();
            Assert.Equal(3, cliente.GenerarRMT(new object[] { "E1", "E2", "E3" }));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_UnPathPorPrograma()
        {
            Login();
            cliente.BuscarPathProgramaArreglo(new object[] { "NM_LIQUI", "NM_RMT" }, "", "A", "ana", out datos);
            Assert.Equal(new object[] { "Programas/NM_LIQUI.exe", "Programas/NM_RMT.exe" }, (object[])datos);
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            Login();
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            // ActualizarSalidas returns nothing and the service only writes the code to Console,
            // which is shared because the host runs in this process. Capturing Console.Out is how
            // the test sees that the call arrived, and the finally restores the console even if
            // the call throws.
            Console.SetOut(salida);
            try
            {
                cliente.ActualizarSalidas("NM_LIQUI");
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("NM_LIQUI", salida.ToString());
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaActual()
        {
            Login();
            // The one-minute window on each side covers the time between the server reading the
            // clock and this assertion.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Generic_DevuelveLoRecibido()
        {
            Login();
            Assert.Equal(2, cliente.Generic(new object[] { "a", "b" }, out datos));
            Assert.Equal(new object[] { "a", "b" }, (object[])datos);
        }

        [Fact]
        public void Midas_GuardaYDevuelvePaquetes()
        {
            Login();
            object owner = "o";
            int errores;
            int registros;
            // ApplyUpdates creates the dspNomina provider on first use and stores the packet; the
            // service returns null, which arrives here as DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("dspNomina", new byte[] { 1, 2 }, 0, out errores, ref owner));
            Assert.Equal(0, errores);
            object parametros = new object[] { "p" };
            // Count -1 returns every stored packet concatenated, so the one packet comes back with
            // a record count of 1.
            Assert.Equal(new byte[] { 1, 2 }, cliente.AS_GetRecords("dspNomina", -1, out registros, 0, "", ref parametros, ref owner));
            Assert.Equal(1, registros);
            // Only dspNomina exists, since this test's session started empty.
            Assert.Equal("dspNomina", cliente.AS_GetProviderNames());
            Assert.Equal(1, cliente.AS_GetParams("dspNomina", ref owner));
            Assert.Equal("fila", cliente.AS_RowRequest("dspNomina", "fila", 0, ref owner));
            Assert.Equal("a,b", cliente.AS_DataRequest("dspNomina", new object[] { "a", "b" }));
            // AS_Execute gives its result back through the ref parameters argument, which replaces
            // the array passed earlier.
            cliente.AS_Execute("dspNomina", "DELETE", ref parametros, ref owner);
            Assert.Equal("dspNomina: DELETE", parametros);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Login();
            cliente.Dispose();
            // After Dispose the channel is closed, and the client reports the failed call as
            // COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }

        [Fact]
        public void FallaDelServicio_LlegaComoCOMException()
        {
            Login();
            object owner = null;
            COMException ex = Assert.Throws<COMException>(() => cliente.AS_GetParams("dspNoExiste", ref owner));
            // The text of the service's FaultException becomes the COMException message unchanged.
            Assert.Equal("El proveedor dspNoExiste no existe", ex.Message);
        }

        [Fact]
        public void ConexionCaida_ReconectaYVuelveAEntrar()
        {
            Login();
            // Closing and reopening the host on the same port drops the session, so the new
            // service instance has no user. datos[0] being ana shows the client logged in again
            // with the credentials from Login before running the query.
            host.Close();
            host = KactusServer.Program.Abrir(puerto);
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal("ana", ((object[])datos)[0]);
        }

        [Fact]
        public void EntradasDBNull_SeReemplazan()
        {
            Login();
            // A DBNull input reaches the service as one empty string, so the echo has length 1.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, (object[])datos);
            object owner = null;
            int errores;
            int registros;
            cliente.AS_ApplyUpdates("dspNomina", new byte[] { 1 }, 0, out errores, ref owner);
            Assert.Equal("", cliente.AS_DataRequest("dspNomina", DBNull.Value));
            object parametros = DBNull.Value;
            // The service throws on a null CommandText, so this call passing shows the client does
            // not send null; the DBNull params come back as an empty string.
            Assert.Equal(new byte[] { 1 }, cliente.AS_GetRecords("dspNomina", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal("", parametros);
        }
    }
}
