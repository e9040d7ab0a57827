/*
 * Runs one KNmHista session against the server given as host:port in args[0], logging in as the
 * user in args[1]. It then sets the company, closes a program, reads the server date, fetches
 * records, runs two SQL statements and makes a generic call, printing each result as it comes. A
 * refused login ends the run with the login's code as the exit code; otherwise the client is
 * disposed and 0 is returned. With fewer than two arguments, reading args throws
 * IndexOutOfRangeException.
 */
using System;
using KNmHistaBD;

namespace Ejemplo
{
    /// <summary>
    /// Does a COM client's part: creates KNmHista, points it at the application server, logs in
    /// and calls it. Usage: Ejemplo.exe host:port user
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            KNmHista hista = new KNmHista();
            hista.Set_Appserver(args[0], "KNmHistaWCF");

            object datosOut;
            string txtError;
            int resultado = hista.ProgramLogin(new object[] { args[1] }, out datosOut, out txtError);
            Console.WriteLine("ProgramLogin: " + resultado + " " + txtError);
            if (resultado != 0)
            {
                return resultado;
            }

            hista.AsignaEmpresa(new object[] { "01" });
            hista.ActualizarSalidas("NMHISTA");
            Console.WriteLine("BuscarFechaServidor: " + hista.BuscarFechaServidor());

            int registros;
            object parametros = new object[] { "2026", "12" };
            object propietario = null;
            // parametros is typed object but holds an object[] because the ref parameter is
            // object; after the call it holds whatever value came back, not necessarily the array
            // sent.
            object registrosOut = hista.AS_GetRecords("prvHistoria", -1, out registros, 0, "SELECT * FROM NM_HISTA WHERE ANO = :ANO AND MES = :MES", ref parametros, ref propietario);
            Console.WriteLine("AS_GetRecords: " + registros + " " + Texto(registrosOut));

            string sqlError;
            resultado = hista.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM NM_HISTA", "SELECT MAX(FEC_HIST) FROM NM_HISTA" }, out datosOut, out sqlError);
            Console.WriteLine("EjecutarSQL: " + resultado + " " + Texto(datosOut) + " " + sqlError);

            resultado = hista.Generic(new object[] { "CONSULTA" }, out datosOut);
            Console.WriteLine("Generic: " + resultado + " " + Texto(datosOut));

            hista.Dispose();
            return 0;
        }

        /// <summary>
        /// Formats nested arrays recursively, so { "x", { 1, 2 } } prints as "{ x, { 1, 2 } }"; any
        /// other value goes through Convert.ToString, which turns null into "".
        /// </summary>
        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{ " + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + " }";
        }
    }
}
