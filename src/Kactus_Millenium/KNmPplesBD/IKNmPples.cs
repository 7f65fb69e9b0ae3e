/*
 * Declares the COM-visible contract, under a fixed interface GUID, that COM clients use to pick
 * the server endpoint, log in, run generic and SQL requests, read the server date and assign the
 * company. KNmPples implements it by forwarding each call to a WCF service.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPplesBD
{
    [ComVisible(true)]
    [Guid("58DC44E5-DDE1-4A3B-98B5-D6836B748F89")]
    public interface IKNmPples
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

}
