/*
 * Console client run with host, port, user and key as arguments. It points KPeCoweb at that server
 * and logs in. Only when ProgramLogin returns 0 does it ask for the server date, run one query,
 * store a three-byte packet under provider dspEmpleados and read it back. It then disposes the
 * wrapper.
 */
using KPeCowebBD;
using System;

namespace Example
{
    public class Program
    {
        // Uso: Example.exe host puerto usuario clave
        public static void Main(string[] args)
        {
            KPeCoweb kcoweb = new KPeCoweb();
            kcoweb.Set_Appserver(args[0], args[1]);

            object data_out;
            string txtError;
            // The login input is a two-element array, user then key, and the result and txtError
            // are printed whether or not the login succeeds.
            int result = kcoweb.ProgramLogin(new object[] { args[2], args[3] }, out data_out, out txtError);
            Console.WriteLine("ProgramLogin: " + result + " " + txtError);

            if (result == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + kcoweb.BuscarFechaServidor());

                object sql_out;
                kcoweb.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out sql_out, out txtError);
                Console.WriteLine("EjecutarSQL: " + string.Join(" | ", (object[])sql_out));

                int errores, registros;
                object ownerData = "", parametros = DBNull.Value;
                kcoweb.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3 }, 0, out errores, ref ownerData);
                byte[] paquete = (byte[])kcoweb.AS_GetRecords("dspEmpleados", -1, out registros, 0, "", ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + BitConverter.ToString(paquete) + " (" + registros + " bytes)");
            }
            kcoweb.Dispose();
        }
    }
}
