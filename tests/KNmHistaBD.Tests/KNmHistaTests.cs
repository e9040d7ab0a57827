using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmHistaBD;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmHistaBD.Tests
{
    /// <summary>
    /// Each test opens the stand-in application server on one loopback port and reaches it
    /// through KNmHista over a real net.tcp channel.
    /// </summary>
    public class KNmHistaTests : IDisposable
    {
        const string Servidor = "127.0.0.1:8531";
        /// <summary>
        /// The text that calls refused after a dropped session end with; SesionCaida compares
        /// message endings against it.
        /// </summary>
        const string Mensaje = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// The class is qualified with its namespace because the constant Servidor above hides its
        /// name inside this class.
        /// </summary>
        ServiceHost host = KNmHistaWCF.Servidor.Abrir(Servidor);

        public void Dispose()
        {
            host.Close();
        }

        static KNmHista Conectar(string usuario = "juan")
        {
            KNmHista hista = new KNmHista();
            hista.Set_Appserver(Servidor, "KNmHistaWCF");
            object datosOut;
            string txtError;
            // A refused login fails the calling test at once, so no later assertion runs on a
            // client that never logged in.
            Assert.Equal(0, hista.ProgramLogin(new object[] { usuario }, out datosOut, out txtError));
            return hista;
        }

        [Fact]
        public void ProgramLogin_IngresaConUsuarioYRechazaUsuarioVacio()
        {
            KNmHista hista = new KNmHista();
            hista.Set_Appserver(Servidor, "KNmHistaWCF");
            object datosOut;
            string txtError;
            Assert.Equal(0, hista.ProgramLogin(new object[] { "juan" }, out datosOut, out txtError));
            Assert.Equal(new object[] { "juan" }, datosOut);
            // A second login on the same client with an empty user gives 1 and the server's
            // refusal text, and the server leaves its stored user as it was.
            Assert.Equal(1, hista.ProgramLogin(new object[] { "" }, out datosOut, out txtError));
            Assert.Contains("usuario es obligatorio", txtError);
        }

        [Fact]
        public void AS_GetRecords_EnvuelveParamsYDevuelveRecsOut()
        {
            KNmHista hista = Conectar();
            int recsOut;
            object propietario = null;
            object parametros = 5;
            object[] eco = (object[])hista.AS_GetRecords("prvA", -1, out recsOut, 0, null, ref parametros, ref propietario);
            Assert.Equal(new object[] { "prvA", -1, 0, "", new object[] { 5 } }, eco);
            // The ref params come back as "", not as the value that was sent.
            Assert.Equal("", parametros);

            parametros = DBNull.Value;
            eco = (object[])hista.AS_GetRecords("prvA", -1, out recsOut, 0, "SELECT 1", ref parametros, ref propietario);
            // DBNull params reach the server as the one-element array { "" }.
            Assert.Equal(new object[] { "" }, eco[4]);

            parametros = new object[] { "2026", 12 };
            eco = (object[])hista.AS_GetRecords("prvA", -1, out recsOut, 0, "SELECT 1", ref parametros, ref propietario);
            Assert.Equal(new object[] { "2026", 12 }, eco[4]);
            // recsOut is Params.Length as the server counted it: 2 for { "2026", 12 }.
            Assert.Equal(2, recsOut);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates_DevuelveDBNullSinErrores()
        {
            int errores;
            object propietario = null;
            Assert.Equal(DBNull.Value, Conectar().AS_ApplyUpdates("prvA", new object[] { 1 }, 0, out errores, ref propietario));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void AS_DataRequest_EnviaDBNullComoArregloVacio()
        {
            KNmHista hista = Conectar();
            Assert.Equal(new object[] { "prvA", new object[] { "" } }, hista.AS_DataRequest("prvA", DBNull.Value));
            Assert.Equal(new object[] { "prvA", new object[] { 1, "dos" } }, hista.AS_DataRequest("prvA", new object[] { 1, "dos" }));
        }

        [Fact]
        public void AS_GetProviderNames_ListaLosProveedoresLlamados()
        {
            KNmHista hista = Conectar();
            hista.AS_DataRequest("prvNombres1", DBNull.Value);
            hista.AS_DataRequest("prvNombres2", DBNull.Value);
            // The provider list is static in the server process and survives earlier tests and
            // host restarts, so the test checks presence and order, not equality.
            object[] nombres = (object[])hista.AS_GetProviderNames();
            Assert.True(Array.IndexOf(nombres, "prvNombres1") >= 0);
            Assert.True(Array.IndexOf(nombres, "prvNombres1") < Array.IndexOf(nombres, "prvNombres2"));
        }

        [Fact]
        public void AS_GetParams_LlegaAlServidor()
        {
            object propietario = "dueño";
            Assert.Equal(new object[] { "prvA" }, Conectar().AS_GetParams("prvA", ref propietario));
            Assert.Equal("dueño", propietario);
        }

        [Fact]
        public void AS_RowRequest_LlegaAlServidor()
        {
            object propietario = null;
            Assert.Equal(new object[] { "prvA", "fila", 2 }, Conectar().AS_RowRequest("prvA", "fila", 2, ref propietario));
        }

        [Fact]
        public void AS_Execute_EnviaParamsComoArreglo()
        {
            object parametros = new object[] { "01", 2026 };
            object propietario = null;
            Conectar().AS_Execute("prvA", "DELETE FROM NM_HISTA WHERE COD_EMPR = :EMPR AND ANO = :ANO", ref parametros, ref propietario);
            Assert.Equal(new object[] { "01", 2026 }, parametros);
        }

        [Fact]
        public void Generic_DevuelveUsuarioEmpresaYProgramaCerrado()
        {
            KNmHista hista = Conectar();
            hista.AsignaEmpresa(new object[] { "01" });
            hista.ActualizarSalidas("NMHISTA");
            object datosOut;
            // DBNull reaches the server as { "" }, so Generic returns its length, 1, and datosOut
            // is the session's user, company and closed program followed by that one "".
            Assert.Equal(1, hista.Generic(DBNull.Value, out datosOut));
            Assert.Equal(new object[] { "juan", "01", "NMHISTA", "" }, datosOut);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            // Client and server run on the same machine clock, so a one-minute window either side
            // is enough.
            Assert.InRange(Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnaRutaPorPrograma()
        {
            object datosOut;
            Conectar().BuscarPathProgramaArreglo(new object[] { "NMHISTA", "NMLIQUI" }, "-p", "A", "juan", out datosOut);
            Assert.Equal(new object[] { "NMHISTA -p A juan", "NMLIQUI -p A juan" }, datosOut);
        }

        [Fact]
        public void GenerarRMT_LlegaAlServidor()
        {
            Assert.Equal(2, Conectar().GenerarRMT(new object[] { "01", 2026 }));
        }

        [Fact]
        public void EjecutarSQL_EnviaLasSentencias()
        {
            object datosOut;
            string error;
            object[] sentencias = { "SELECT 1", "SELECT 2" };
            Assert.Equal(2, Conectar().EjecutarSQL(sentencias, out datosOut, out error));
            Assert.Equal(sentencias, datosOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KNmHista hista = Conectar();
            hista.Dispose();
            // After Dispose, any further call fails as a COMException.
            Assert.Throws<COMException>(() => hista.GenerarRMT(new object[] { 1 }));
        }

        [Fact]
        public void ErroresDelServicioYDeLlamada_LleganComoCOMException()
        {
            KNmHista sinIngreso = new KNmHista();
            sinIngreso.Set_Appserver(Servidor, "KNmHistaWCF");
            // The server's fault text, sent because the session never logged in, is kept in the
            // COMException message.
            Assert.Contains("no ha ingresado", Assert.Throws<COMException>(() => sinIngreso.GenerarRMT(new object[] { 1 })).Message);

            // A client never given a server with Set_Appserver also fails as a COMException.
            Assert.Throws<COMException>(() => new KNmHista().GenerarRMT(new object[] { 1 }));

            object datosOut;
            // A string where an object[] is expected fails, and the COMException message names
            // System.InvalidCastException.
            COMException ex = Assert.Throws<COMException>(() => Conectar().BuscarPathProgramaArreglo("NMHISTA", "", "A", "juan", out datosOut));
            Assert.Contains("System.InvalidCastException", ex.Message);
        }

        [Fact]
        public void SesionCaida_ReconectaOInformaSegunLaLlamada()
        {
            // Seven sessions log in as juan; rechazado then tries again with an empty user, which
            // the server refuses while keeping juan as the session's user.
            KNmHista registros = Conectar(), sql = Conectar(), actualizaciones = Conectar(), execute = Conectar(), generic = Conectar(), login = Conectar(), rechazado = Conectar();
            object datosOut;
            string txtError;
            rechazado.ProgramLogin(new object[] { "" }, out datosOut, out txtError);

            // Closing and reopening the host drops every session, along with its user, company and
            // program; only the static provider list carries over.
            host.Close();
            host = KNmHistaWCF.Servidor.Abrir(Servidor);

            int recsOut;
            object parametros = 5, propietario = null;
            // AS_GetRecords works across the restart: the echoed params are { 5 }, as on a live
            // session.
            Assert.Equal(new object[] { 5 }, ((object[])registros.AS_GetRecords("prvA", -1, out recsOut, 0, "", ref parametros, ref propietario))[4]);
            // Mono reports the dropped reply as a timeout, after which the server may have run the
            // statements or applied the delta: they are not sent again.
            Assert.EndsWith(Mensaje, Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "SELECT 1" }, out datosOut, out txtError)).Message);
            int errores;
            Assert.EndsWith(Mensaje, Assert.Throws<COMException>(() => actualizaciones.AS_ApplyUpdates("prvA", new object[] { 1 }, 0, out errores, ref propietario)).Message);

            parametros = new object[] { 1 };
            // AS_Execute is checked only for failing, not for its message ending.
            Assert.Throws<COMException>(() => execute.AS_Execute("prvA", "", ref parametros, ref propietario));
            Assert.EndsWith(Mensaje, Assert.Throws<COMException>(() => generic.Generic(DBNull.Value, out datosOut)).Message);

            // Login on a dropped session still returns 0, but it sets an error text and gives 0 as
            // datosOut instead of the user array.
            Assert.Equal(0, login.ProgramLogin(new object[] { "juan" }, out datosOut, out txtError));
            Assert.NotEmpty(txtError);
            Assert.Equal(0, datosOut);

            parametros = 5;
            // rechazado's last login attempt used an empty user, and after the restart its
            // AS_GetRecords fails with the same refusal text that attempt received.
            Assert.Contains("usuario es obligatorio", Assert.Throws<COMException>(() =>
                rechazado.AS_GetRecords("prvA", -1, out recsOut, 0, "", ref parametros, ref propietario)).Message);

            generic.Dispose();
        }
    }
}
