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
            Assert.Equal(1, hista.ProgramLogin(new object[] { "" }, out datosOut, out txtError));
            Assert.Contains("usuario es obligatorio", txtError);
        }
    }
}
