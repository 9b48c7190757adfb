/*
 * Declares the COM-visible contract, under a fixed GUID, that COM clients call; parameters are
 * plain object rather than object[] so variant callers fit, and the implementing class casts them
 * to arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace KPeCowebBD
{
    [ComVisible(true)]
    [Guid("20B8514C-FA3E-4918-B852-20819DE58E4D")]
    public interface IKPeCoweb
    {
        /// <summary>
        /// Must run before any other member, because the implementation creates its service channel
        /// here.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
