// Stand-in for the application server that KNmHistaBD.KNmHista reaches. The real server can't be
// had here; this plain one serves the contract IKNmHistaWCF over net.tcp so that the library's
// code runs over a real session channel, and answers each call from what it received.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KNmHistaBD.ServiceReference;

namespace KNmHistaWCF
{
    /// <summary>
    /// One instance per session: it keeps the session's user, company and last closed program.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKNmHistaWCF
    {
        /// <summary>
        /// Provider names this process has been called with, first seen first.
        /// </summary>
        private static readonly List<string> proveedores = new List<string>();

        private string usuario, empresa, programaCerrado;

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args.Length > 0 ? args[0] : "127.0.0.1:8525");
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the host that serves the contract at net.tcp://{hostPuerto}/KNmHistaWCF.
        /// </summary>
        public static ServiceHost Abrir(string hostPuerto)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            SerializadorTiposConocidos.Aplicar(host.AddServiceEndpoint(typeof(IKNmHistaWCF),
                new NetTcpBinding(SecurityMode.None), "net.tcp://" + hostPuerto + "/KNmHistaWCF"));
            host.Open();
            return host;
        }

        /// <summary>
        /// Prints the call and fails it when the session has not logged in.
        /// </summary>
        private void Llamada(string operacion, object primero)
        {
            Console.WriteLine(operacion + " " + Texto(primero));
            if (usuario == null)
            {
                throw new FaultException("La sesión no ha ingresado: llame primero a ProgramLogin");
            }
        }

        private void LlamadaProveedor(string operacion, string ProviderName)
        {
            Llamada(operacion, ProviderName);
            lock (proveedores)
            {
                if (!proveedores.Contains(ProviderName))
                {
                    proveedores.Add(ProviderName);
                }
            }
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{ " + string.Join(", ", arreglo.Select(Texto)) + " }";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + Texto(pDataIN));
            string usuarioIN = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (usuarioIN == "")
            {
                pDataOUT = new object[0];
                pStError = "El usuario es obligatorio para ingresar";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
            programaCerrado = pStCodProg;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", pDataIN);
            pDataOUT = new object[] { usuario, empresa, programaCerrado }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            LlamadaProveedor("AS_GetRecords", ProviderName);
            RecsOut = Params.Length;
            return new object[] { ProviderName, Count, Options, CommandText, Params };
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            LlamadaProveedor("AS_DataRequest", ProviderName);
            return new object[] { ProviderName, Data };
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            LlamadaProveedor("AS_GetParams", ProviderName);
            return new object[] { ProviderName };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            LlamadaProveedor("AS_RowRequest", ProviderName);
            return new object[] { ProviderName, Row, RequestType };
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames", null);
            lock (proveedores)
            {
                return proveedores.ToArray<object>();
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            LlamadaProveedor("AS_ApplyUpdates", ProviderName);
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            LlamadaProveedor("AS_Execute", ProviderName);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Select(programa => (object)string.Join(" ", programa, pStParams, pStTipUsua, pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
