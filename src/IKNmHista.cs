/*
 * Defines the COM-visible contract, under a fixed interface GUID, for the application calls of the
 * KNmHista client. The class in src/KNmHista.cs implements it and forwards each call to a WCF
 * service.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmHistaBD
{
    [Guid("8CA87D05-FDF6-488F-8CB6-90C1CAD6CDC8"),
    ComVisible(true)]
    public interface IKNmHista
    {
        void Set_Appserver(string servidor, string servicio);
        /// <summary>
        /// Returns the service's login code. The implementing class treats only 1 as a failed login
        /// when it reconnects.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);
    }
}
