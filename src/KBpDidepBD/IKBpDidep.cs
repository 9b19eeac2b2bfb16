/*
 * Declares the COM-visible contract, under a fixed GUID, through which COM clients reach the
 * endpoint setup, login and business calls that KBpDidep relays to the remote service.
 */
using System;
using System.Runtime.InteropServices;


namespace KBpDidepBD
{
    /// <summary>
    /// Exposed interface
    /// </summary>
    [ComVisible(true)]
    [Guid("63C1862E-ACA1-450E-9ED7-BFBC48F997A3")]
    public interface IKBpDidep
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        /// <summary>
        /// Returns an integer status; InicializaServer treats 1 as a failed login.
        /// </summary>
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
