/*
 * Runs KPeCoweb against the stub server as a calling program would. The constructor opens a new
 * server on a free loopback port and points a new wrapper at it, and Dispose tears both down, so
 * no test shares a session with another. Assertions compare the wrapper's answers with what the
 * stub computes from its inputs. The restart tests reopen the server on the same port to see how a
 * lost session is recovered.
 */
using KPeCowebBD;
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;
using Servidor = KPeCowebWCF.KPeCowebWCF;

namespace KubusCowebBD.Tests
{
    // Cada prueba abre el servidor sustituto en su propio puerto y usa KPeCoweb como un programa VB6
    public class KPeCowebTests : IDisposable
    {
        private int puerto;
        private ServiceHost host;
        private KPeCoweb kcoweb = new KPeCoweb();
        private object data_out;
        private string txtError;

        public KPeCowebTests()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped so that Abrir
            // can bind that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = Servidor.Abrir(puerto);
            kcoweb.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            kcoweb.Dispose();
            host.Abort();
        }

        private int Login(string clave)
        {
            return kcoweb.ProgramLogin(new object[] { "ana", clave }, out data_out, out txtError);
        }

        // Se cae la sesion: el servidor se aborta y se abre uno nuevo en el mismo puerto
        private void ReiniciarServidor()
        {
            host.Abort();
            host = Servidor.Abrir(puerto);
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosDelServidorOSuError()
        {
            Assert.Equal(0, Login("secreto"));
            Assert.Equal("ana", ((object[])data_out)[0]);

            Assert.Equal(1, Login(""));
            Assert.Equal("Usuario o clave vacios", txtError);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            Login("secreto");
            // The server date is read before both bounds are evaluated, and the stub returns this
            // machine's DateTime.Now, so it cannot pass the upper bound.
            Assert.InRange(kcoweb.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void Generic_ConNullEnviaUnaCadenaVacia()
        {
            Login("secreto");
            object pDataOUT;
            // The stub echoes its input and returns its length, so this expects DBNull.Value to
            // arrive as a one-element array holding "".
            Assert.Equal(1, kcoweb.Generic(DBNull.Value, out pDataOUT));
            Assert.Equal(new object[] { "" }, (object[])pDataOUT);
        }

        [Fact]
        public void EjecutarSQL_DevuelveLaSalidaConLaEmpresaAsignada()
        {
            Login("secreto");
            Assert.Equal(0, kcoweb.EjecutarSQL(new object[] { "SELECT 1" }, out data_out, out txtError));
            // The stub answers with user, company and SQL, and the company stays "" until
            // AsignaEmpresa sets it for the session.
            Assert.Equal(new object[] { "ana", "", "SELECT 1" }, (object[])data_out);

            kcoweb.AsignaEmpresa(new object[] { "EMP01" });
            kcoweb.EjecutarSQL(new object[] { "SELECT 1" }, out data_out, out txtError);
            Assert.Equal("EMP01", ((object[])data_out)[1]);
        }

        [Fact]
        public void ProgramasYReportes_LlegaAlServidor()
        {
            Login("secreto");
            Assert.Equal(2, kcoweb.GenerarRMT(new object[] { "RMT", 7 }));
            kcoweb.ActualizarSalidas("PRG_SALIDAS");
            // The list is static and never cleared, so only membership is checked.
            Assert.Contains("PRG_SALIDAS", Servidor.ProgramasActualizados);
            kcoweb.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "X=1", "A", "ana", out data_out);
            Assert.Equal(new object[] { "P1 X=1", "P2 X=1" }, (object[])data_out);
        }

        [Fact]
        public void Midas_LlamadasDelProveedorDeDatos()
        {
            Login("secreto");
            int errores, registros;
            object ownerData = "", parametros = DBNull.Value;
            // The stub returns null here, so this expects the wrapper to hand back DBNull.Value
            // instead.
            Assert.Equal(DBNull.Value, kcoweb.AS_ApplyUpdates("dspMidas", new byte[] { 4, 5 }, 0, out errores, ref ownerData));
            Assert.Equal(new byte[] { 4, 5 }, kcoweb.AS_GetRecords("dspMidas", -1, out registros, 0, null, ref parametros, ref ownerData));
            Assert.Equal("", parametros);
            Assert.Contains("dspMidas", ((string)kcoweb.AS_GetProviderNames()).Split(';'));

            ownerData = "dueno";
            Assert.Equal("dueno", kcoweb.AS_GetParams("dspMidas", ref ownerData));
            Assert.Equal("fila", kcoweb.AS_RowRequest("dspMidas", "fila", 0, ref ownerData));
            // The stub returns Data.Length, so DBNull.Value must arrive as a one-element array.
            Assert.Equal(1, kcoweb.AS_DataRequest("dspMidas", DBNull.Value));
            kcoweb.AS_Execute("dspMidas", "DELETE", ref parametros, ref ownerData);
            Assert.Equal("DELETE", ownerData);
        }

        [Fact]
        public void SesionCaida_IngresaDeNuevoConLosDatosGuardados()
        {
            Login("secreto");
            int errores, registros;
            object ownerData = "", parametros = DBNull.Value;
            kcoweb.AS_ApplyUpdates("dspReconexion", new byte[] { 9 }, 0, out errores, ref ownerData);

            ReiniciarServidor();
            // The new server's session has no user, so success with ana expects the wrapper to log
            // in again with the credentials it kept.
            Assert.Equal(0, kcoweb.EjecutarSQL(new object[] { "SELECT 1" }, out data_out, out txtError));
            Assert.Equal("ana", ((object[])data_out)[0]);

            ReiniciarServidor();
            // The packet survives both restarts because the stub keeps packets in a static
            // dictionary rather than per host.
            Assert.Equal(new byte[] { 9 }, kcoweb.AS_GetRecords("dspReconexion", -1, out registros, 0, "", ref parametros, ref ownerData));
        }

        [Fact]
        public void SesionCaida_IngresoRechazadoEsCOMException()
        {
            Login("");
            ReiniciarServidor();
            // The rejected login's empty credentials are expected to be retried after the restart,
            // with the rejection text raised as a COMException.
            COMException ex = Assert.Throws<COMException>(() => kcoweb.EjecutarSQL(new object[] { "SELECT 1" }, out data_out, out txtError));
            Assert.Equal("Usuario o clave vacios", ex.Message);
        }

        [Fact]
        public void FallaDelServidor_EsCOMExceptionConSuTexto()
        {
            // Without a login the stub throws a FaultException, which is expected here to surface
            // as a COMException.
            COMException ex = Assert.Throws<COMException>(() => kcoweb.GenerarRMT(new object[] { "RMT" }));
            Assert.Contains("Ningun usuario ha ingresado", ex.Message);
        }

        [Fact]
        public void ProgramLogin_SinServidorDevuelveElErrorDeComunicacion()
        {
            Login("secreto");
            host.Abort();
            // With no server, ProgramLogin is expected to return 0 and report the failure in
            // txtError.
            Assert.Equal(0, Login("secreto"));
            Assert.NotEmpty(txtError);
        }
    }
}
