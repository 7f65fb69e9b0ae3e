/*
 * Exercises the KNmPples client against a running KNmPplesWCF server process that ServidorFixture
 * shares among all tests of the class. Each test logs in through Conectar, then calls one group of
 * client methods. It compares the answers with what the server builds from the input and the
 * session's state: the logged-in user, the assigned company and the stored provider packets. Some
 * checks read the server's console output through Imprimio, and the last test restarts the server
 * to see which calls survive a lost session.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmPplesBD.Tests
{
    public class KNmPplesTests : IClassFixture<ServidorFixture>
    {
        readonly ServidorFixture g_servidor;

        public KNmPplesTests(ServidorFixture pServidor)
        {
            g_servidor = pServidor;
        }

        /// <summary>
        /// Every test starts here, so a failed login fails the test at this point; the server
        /// answers a good login with the user name as the only menu item.
        /// </summary>
        KNmPples Conectar()
        {
            object lMenu;
            string lError;
            KNmPples lKNmPples = new KNmPples();
            lKNmPples.Set_Appserver("127.0.0.1", g_servidor.Puerto);
            Assert.Equal(0, lKNmPples.ProgramLogin(new object[] { "admin", "clave" }, out lMenu, out lError));
            Assert.Equal(new object[] { "admin" }, lMenu);
            return lKNmPples;
        }

        [Fact]
        public void ProgramLogin_DevuelveElMenuOElError()
        {
            object lMenu;
            string lError;
            KNmPples lKNmPples = Conectar();
            // The empty user is checked before the password, giving code 1 with "Falta el
            // usuario".
            Assert.Equal(1, lKNmPples.ProgramLogin(new object[] { "", "clave" }, out lMenu, out lError));
            Assert.Equal("Falta el usuario", lError);
            lKNmPples.Dispose();
        }

        [Fact]
        public void Generic_EnviaLosDatosYUnDBNullComoUnDatoVacio()
        {
            object lSalida;
            KNmPples lKNmPples = Conectar();
            lKNmPples.AsignaEmpresa(new object[] { "E01" });
            // The server puts the session's user and company before the input and returns the
            // input count, so {"a","b"} gives 2 and {"admin","E01","a","b"}.
            Assert.Equal(2, lKNmPples.Generic(new object[] { "a", "b" }, out lSalida));
            Assert.Equal(new object[] { "admin", "E01", "a", "b" }, lSalida);
            // A DBNull input is expected to arrive as one empty string, hence count 1 and a
            // trailing "".
            Assert.Equal(1, lKNmPples.Generic(DBNull.Value, out lSalida));
            Assert.Equal(new object[] { "admin", "E01", "" }, lSalida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveHoy()
        {
            Assert.Equal(DateTime.Today, Conectar().BuscarFechaServidor().Date);
        }

        [Fact]
        public void EjecutarSQL_ConLaEmpresaAsignada_OElError()
        {
            object lSalida;
            string lError;
            KNmPples lKNmPples = Conectar();
            lKNmPples.AsignaEmpresa(new object[] { "E02" });
            // EjecutarSQL echoes the statement, followed by the session's user and the company
            // assigned just before.
            Assert.Equal(0, lKNmPples.EjecutarSQL(new object[] { "DELETE FROM X" }, out lSalida, out lError));
            Assert.Equal(new object[] { "DELETE FROM X", "admin", "E02" }, lSalida);
            Assert.Equal(1, lKNmPples.EjecutarSQL(new object[] { "" }, out lSalida, out lError));
            Assert.Equal("Falta la sentencia", lError);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_Y_GenerarRMT()
        {
            object lSalida;
            KNmPples lKNmPples = Conectar();
            // The server joins each program name to its working directory with ".exe" and appends
            // the parameters; the fixture starts it in this test's base directory, so the expected
            // paths use that folder.
            lKNmPples.BuscarPathProgramaArreglo(new object[] { "NMPPLE01", "NMPPLE02" }, "-p", "U", "admin", out lSalida);
            string lCarpeta = AppDomain.CurrentDomain.BaseDirectory;
            Assert.Equal(new object[] { Path.Combine(lCarpeta, "NMPPLE01.exe") + " -p", Path.Combine(lCarpeta, "NMPPLE02.exe") + " -p" }, lSalida);
            Assert.Equal(3, lKNmPples.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            Conectar().ActualizarSalidas("NMPPLE03");
            // The server prints the program code with the session's user, and Imprimio waits for
            // that line in the captured output.
            Assert.True(g_servidor.Imprimio("ActualizarSalidas NMPPLE03 admin"));
        }

        [Fact]
        public void AppServer_EscribeYLee()
        {
            int lErrores, lRegistros;
            object lOwner = null, lParams = DBNull.Value, lPaquete = new byte[] { 1, 2, 3 };
            KNmPples lKNmPples = Conectar();
            // The server stores the delta under the provider name and returns null, which the
            // client is expected to give back as DBNull.
            Assert.Equal(DBNull.Value, lKNmPples.AS_ApplyUpdates("Clientes", lPaquete, 0, out lErrores, ref lOwner));
            Assert.Equal(0, lErrores);
            // Reading the same provider returns the stored packet, with RecsOut 1 because a packet
            // is stored.
            Assert.Equal(lPaquete, lKNmPples.AS_GetRecords("Clientes", -1, out lRegistros, 0, null, ref lParams, ref lOwner));
            Assert.Equal(1, lRegistros);
            Assert.Equal(lPaquete, lKNmPples.AS_RowRequest("Clientes", null, 0, ref lOwner));
            // These names are the arguments the fixture starts the server with.
            Assert.Equal("Clientes,Empleados", lKNmPples.AS_GetProviderNames());
            Assert.Equal("Empleados", lKNmPples.AS_GetParams("Empleados", ref lOwner));
            Assert.Equal("a,b", lKNmPples.AS_DataRequest("Empleados", new object[] { "a", "b" }));
            lKNmPples.AS_Execute("Empleados", "CALL P1", ref lParams, ref lOwner);
            // The server prints the function text with the command before the provider name.
            Assert.True(g_servidor.Imprimio("AS_Execute CALL P1 Empleados"));
        }

        [Fact]
        public void FallaDelServidor_EsComException()
        {
            object lOwner = null;
            // Nomina is not among the server's providers, so its FaultException is expected to
            // surface as a COMException with the same message.
            COMException lError = Assert.Throws<COMException>(() => Conectar().AS_GetParams("Nomina", ref lOwner));
            Assert.Equal("Proveedor desconocido: Nomina", lError.Message);
        }

        [Fact]
        public void SesionPerdida_EjecutarSQLSeRecupera_ASExecuteNo()
        {
            object lSalida, lOwner = null, lParams = null;
            string lError;
            KNmPples lKNmPples = Conectar();
            KNmPples lOtro = Conectar();
            // The restart drops both sessions and the stored packets, and the server listens again
            // on the same port.
            g_servidor.Detener();
            g_servidor.Iniciar();
            // The expected "admin" shows the client opened and logged in a new session, since the
            // server keeps the user per session; the company is empty because none was assigned.
            Assert.Equal(0, lKNmPples.EjecutarSQL(new object[] { "UPDATE X" }, out lSalida, out lError));
            Assert.Equal(new object[] { "UPDATE X", "admin", "" }, lSalida);
            // AS_ calls are not recovered after a lost session, so this one must fail.
            Assert.Throws<COMException>(() => lOtro.AS_Execute("Clientes", "CALL P1", ref lParams, ref lOwner));
        }
    }
}
