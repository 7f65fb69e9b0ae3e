// Stand-in for the Kactus application server (database, menus, MIDAS providers): answers IKNmPplesWCF from each call's input and the session's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmPplesBD.ServiceReference;

namespace KNmPplesWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmPplesWCF : IKNmPplesWCF
    {
        static string[] g_proveedores;
        static Dictionary<string, object> g_paquetes = new Dictionary<string, object>();
        string g_usuario = "";
        string g_empresa = "";

        #region "Inicio del servidor"
        static void Main(string[] args)
        {
            g_proveedores = args.Skip(1).ToArray();
            string lDireccion = "net.tcp://127.0.0.1:" + args[0] + "/KNmPplesWCF";
            ServiceHost lHost = new ServiceHost(typeof(KNmPplesWCF));
            lHost.AddServiceEndpoint(typeof(IKNmPplesWCF), new NetTcpBinding(SecurityMode.Transport), lDireccion);
            lHost.Open();
            Console.WriteLine("Escuchando en " + lDireccion + " proveedores: " + string.Join(",", g_proveedores));
            Thread.Sleep(Timeout.Infinite);
        }

        static string Proveedor(string pStNombre, string pStFuncion)
        {
            Console.WriteLine(pStFuncion + " " + pStNombre);
            if (!g_proveedores.Contains(pStNombre))
                throw new FaultException("Proveedor desconocido: " + pStNombre);
            return pStNombre;
        }

        static object Paquete(string pStNombre, string pStFuncion, out int RecsOut)
        {
            object lPaquete;
            lock (g_paquetes)
                g_paquetes.TryGetValue(Proveedor(pStNombre, pStFuncion), out lPaquete);
            RecsOut = (lPaquete == null) ? 0 : 1;
            return lPaquete;
        }
        #endregion

        #region "Funciones estandar de AppServer"
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (g_paquetes)
                g_paquetes[Proveedor(ProviderName, "AS_ApplyUpdates")] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            return Paquete(ProviderName, "AS_GetRecords", out RecsOut);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor(ProviderName, "AS_DataRequest");
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Console.WriteLine("AS_GetProviderNames");
            return string.Join(",", g_proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor(ProviderName, "AS_GetParams");
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            int lRecsOut;
            return Paquete(ProviderName, "AS_RowRequest", out lRecsOut);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor(ProviderName, "AS_Execute " + CommandText);
        }
        #endregion

        #region "Funciones KNmEmpl"
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + pDataIN[0]);
            pDataOUT = new object[0];
            pStError = string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) ? "Falta el usuario"
                     : string.IsNullOrEmpty(Convert.ToString(pDataIN[1])) ? "Falta la clave" : null;
            if (pStError != null)
                return 1;
            g_usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { g_usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Console.WriteLine("Generic " + pDataIN.Length);
            pDataOUT = new object[] { g_usuario, g_empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Console.WriteLine("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("ActualizarSalidas " + pStCodProg + " " + g_usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Console.WriteLine("BuscarPathProgramaArreglo " + pArrPrograma.Length);
            pDataOUT = pArrPrograma.Select(p => (object)(Path.Combine(Environment.CurrentDirectory, p + ".exe") + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Console.WriteLine("GenerarRMT " + pDataIN.Length);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Console.WriteLine("AsignaEmpresa " + pDataIN[0]);
            g_empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("EjecutarSQL " + pDataIN[0]);
            pDataOUT = new object[0];
            pStError = null;
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Falta la sentencia";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], g_usuario, g_empresa };
            return 0;
        }
        #endregion
    }
}
