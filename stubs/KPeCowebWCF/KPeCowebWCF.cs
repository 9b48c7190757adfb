// Stand-in for the Kactus application server: serves IKPeCowebWCF over net.tcp, in memory,
// each answer computed from what it is sent.
using KPeCowebBD.ServiceReference;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;

namespace KPeCowebWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KPeCowebWCF : IKPeCowebWCF
    {
        // Programas actualizados por ActualizarSalidas
        public static List<string> ProgramasActualizados = new List<string>();
        // Paquetes de datos MIDAS por proveedor, compartidos por todas las sesiones
        private static ConcurrentDictionary<string, byte[]> paquetes = new ConcurrentDictionary<string, byte[]>();

        private string usuario;
        private string empresa = "";

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KPeCowebWCF));
            host.AddServiceEndpoint(typeof(IKPeCowebWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/KPeCowebWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("KPeCowebWCF escuchando en net.tcp://localhost:" + args[0] + "/KPeCowebWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        private void ValidarSesion()
        {
            if (usuario == null)
                throw new FaultException("Ningun usuario ha ingresado en esta sesion");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pStError = "";
            pDataOUT = new object[] { usuario, DateTime.Now };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            empresa = pDataIN[0].ToString();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = null;
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pStError = "";
            pDataOUT = new object[] { usuario, empresa, pDataIN[0] };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            lock (ProgramasActualizados)
                ProgramasActualizados.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
                pDataOUT[i] = pArrPrograma[i] + " " + pStParams;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            paquetes[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarSesion();
            byte[] paquete = paquetes[ProviderName];
            RecsOut = paquete.Length;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            return string.Join(";", paquetes.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarSesion();
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            OwnerData = CommandText;
        }
    }
}
