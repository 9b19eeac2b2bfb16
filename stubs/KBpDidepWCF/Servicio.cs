// Stand-in for the Kactus application server's service, with no business logic: one instance per connection,
// the records shared by all; every call that has nothing to keep answers with what it was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using KBpDidepBD.ServiceReference;

namespace KBpDidepWCF
{
    public class Servicio : IKBpDidepWCF
    {
        static readonly Dictionary<string, List<object>> Registros = new Dictionary<string, List<object>>();

        private bool g_sesion;

        public object Empresa { get; private set; }

        void VerificarSesion()
        {
            if (!g_sesion)
            {
                throw new InvalidOperationException("Sesión no iniciada");
            }
        }

        static List<object> Lista(string ProviderName)
        {
            if (!Registros.TryGetValue(ProviderName, out List<object> lista))
            {
                Registros[ProviderName] = lista = new List<object>();
            }
            return lista;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            VerificarSesion();
            lock (Registros)
            {
                Lista(ProviderName).AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            VerificarSesion();
            object[] records;
            lock (Registros)
            {
                records = Lista(ProviderName).Take(Count == -1 ? int.MaxValue : Count).ToArray();
            }
            RecsOut = records.Length;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            VerificarSesion();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            VerificarSesion();
            lock (Registros)
            {
                return string.Join(",", Registros.Where(registro => registro.Value.Count > 0).Select(registro => registro.Key));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            VerificarSesion();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            VerificarSesion();
            lock (Registros)
            {
                return Lista(ProviderName)[Convert.ToInt32(Row)];
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            VerificarSesion();
            Params = new object[] { CommandText, Params };
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no válido";
                return 1;
            }
            g_sesion = true;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            VerificarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            VerificarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            VerificarSesion();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            VerificarSesion();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            VerificarSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            VerificarSesion();
            Empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificarSesion();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
