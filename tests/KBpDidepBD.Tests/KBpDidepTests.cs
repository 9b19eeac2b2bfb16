/*
 * Runs xUnit tests of KBpDidep against two in-process servers from Servidor, reached over net.tcp
 * with TLS on localhost, and checks what the service sends back. Most tests log in through
 * Conectar, make one call and compare the result with what Servicio echoes or stores. Records are
 * kept per provider name and shared by every connection to a server, so each test that stores rows
 * uses its own provider name. The second server closes idle connections after one second, for the
 * lost-session test.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using KBpDidepBD;
using KBpDidepWCF;
using Xunit;

namespace KBpDidepBD.Tests
{
    public class KBpDidepTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Iniciar returns. These static fields
        /// start the servers once, before the first test uses them.
        /// </summary>
        static readonly string Puerto = Servidor.Iniciar(0, 600).ToString();
        static readonly string PuertoInactivo = Servidor.Iniciar(0, 1).ToString();

        /// <summary>
        /// The AS_ methods take OwnerData by ref, so it has to live in a variable. xUnit builds a
        /// new class instance for each test, so each test starts with "".
        /// </summary>
        object OwnerData = "";

        /// <summary>
        /// The login result is ignored, so a refused login, as with an empty user, still returns
        /// the object.
        /// </summary>
        static KBpDidep Conectar(string pPuerto, string pUsuario)
        {
            KBpDidep kbpDidep = new KBpDidep();
            kbpDidep.Set_Appserver("localhost", pPuerto);
            kbpDidep.ProgramLogin(new object[] { pUsuario, "clave" }, out object dataOut, out string txtError);
            return kbpDidep;
        }

        [Fact]
        public void ProgramLogin_InicioSesion_UsuarioVacioDevuelve1()
        {
            KBpDidep kbpDidep = new KBpDidep();
            kbpDidep.Set_Appserver("localhost", Puerto);
            Assert.Equal(0, kbpDidep.ProgramLogin(new object[] { "usuario", "clave" }, out object dataOut, out string txtError));
            Assert.Equal(new object[] { "usuario", "clave" }, dataOut);
            // A second login on the same object with an empty user must return 1, with Servicio's
            // error text in txtError.
            Assert.Equal(1, kbpDidep.ProgramLogin(new object[] { "", "clave" }, out dataOut, out txtError));
            Assert.Equal("Usuario no válido", txtError);
        }

        [Fact]
        public void AS_ApplyUpdates_AS_GetRecords_DevuelveLosRegistros()
        {
            KBpDidep kbpDidep = Conectar(Puerto, "usuario");
            object delta = new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" }, new object[] { 3, "tres" } };
            // Servicio returns null here, so this assertion expects the client to hand that back
            // as DBNull.Value.
            Assert.Equal(DBNull.Value, kbpDidep.AS_ApplyUpdates("clientes", delta, -1, out int errorCount, ref OwnerData));
            Assert.Equal(0, errorCount);
            object parametros = DBNull.Value;
            // Count 2 takes the first two of the three rows just stored. The assertions expect
            // parametros to come back as "".
            object registros = kbpDidep.AS_GetRecords("clientes", 2, out int recsOut, 0, null, ref parametros, ref OwnerData);
            Assert.Equal(new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" } }, registros);
            Assert.Equal(2, recsOut);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_GetProviderNames_NombraLosProveedoresConRegistros()
        {
            KBpDidep kbpDidep = Conectar(Puerto, "usuario");
            kbpDidep.AS_ApplyUpdates("empleados", new object[] { new object[] { 1 } }, -1, out int errorCount, ref OwnerData);
            // Other tests add their own providers to the same server, so the check is membership,
            // not equality.
            Assert.Contains("empleados", ((string)kbpDidep.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_GetParams_DevuelveElProveedor()
        {
            Assert.Equal("nomina", Conectar(Puerto, "usuario").AS_GetParams("nomina", ref OwnerData));
        }

        [Fact]
        public void AS_RowRequest_DevuelveLaFila()
        {
            KBpDidep kbpDidep = Conectar(Puerto, "usuario");
            kbpDidep.AS_ApplyUpdates("cargos", new object[] { new object[] { "A" }, new object[] { "B" } }, -1, out int errorCount, ref OwnerData);
            // Row 1 is a zero-based index into the stored list, so it picks the second row, { "B"
            // }.
            Assert.Equal(new object[] { "B" }, kbpDidep.AS_RowRequest("cargos", 1, 0, ref OwnerData));
        }

        [Fact]
        public void AS_DataRequest_ConArregloYConDBNull()
        {
            KBpDidep kbpDidep = Conectar(Puerto, "usuario");
            Assert.Equal(new object[] { "dato", 7 }, kbpDidep.AS_DataRequest("datos", new object[] { "dato", 7 }));
            // Servicio echoes what it gets, so { "" } shows that DBNull.Value arrives at the
            // server as a one-item array holding "".
            Assert.Equal(new object[] { "" }, kbpDidep.AS_DataRequest("datos", DBNull.Value));
        }

        [Fact]
        public void AS_Execute_DevuelveLosParametros()
        {
            object parametros = "p";
            Conectar(Puerto, "usuario").AS_Execute("datos", "delete", ref parametros, ref OwnerData);
            // Servicio replaces Params with { CommandText, old Params }, which gives { "delete",
            // "p" }.
            Assert.Equal(new object[] { "delete", "p" }, parametros);
        }

        [Fact]
        public void Generic_ConArregloYConDBNull()
        {
            KBpDidep kbpDidep = Conectar(Puerto, "usuario");
            Assert.Equal(2, kbpDidep.Generic(new object[] { "a", "b" }, out object dataOut));
            Assert.Equal(new object[] { "a", "b" }, dataOut);
            // Servicio.Generic returns the array's length and echoes it. A result of 1 and { "" }
            // means DBNull.Value was sent as { "" }.
            Assert.Equal(1, kbpDidep.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveElReloj()
        {
            // Client and server run in the same process, so the server clock should be within a
            // minute of the local one.
            Assert.InRange(Conectar(Puerto, "usuario").BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_AsignaEmpresa_EnSesionIniciada()
        {
            KBpDidep kbpDidep = Conectar(Puerto, "usuario");
            // Neither call returns anything; the test passes as long as no fault comes back, which
            // needs a logged-in session.
            kbpDidep.ActualizarSalidas("KNmCalNo");
            kbpDidep.AsignaEmpresa(new object[] { 1 });
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLosProgramas()
        {
            Conectar(Puerto, "usuario").BuscarPathProgramaArreglo(new object[] { "KNmCalNo" }, "", "A", "usuario", out object dataOut);
            Assert.Equal(new object[] { "KNmCalNo" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_DevuelveElResultado()
        {
            Assert.Equal(3, Conectar(Puerto, "usuario").GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveElResultado()
        {
            Assert.Equal(0, Conectar(Puerto, "usuario").EjecutarSQL(new object[] { "select 1" }, out object dataOut, out string stError));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal("", stError);
        }

        [Fact]
        public void LlamadaSinSesion_FaultComoCOMException()
        {
            KBpDidep kbpDidep = new KBpDidep();
            kbpDidep.Set_Appserver("localhost", Puerto);
            // With no ProgramLogin, Servicio throws "Sesión no iniciada"; the test expects that
            // text as the message of a COMException.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => kbpDidep.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void SesionPerdida_ReconectaOLanzaCOMException()
        {
            KBpDidep kbpDidep = Conectar(PuertoInactivo, "usuario");
            KBpDidep rechazado = Conectar(PuertoInactivo, "");
            // Sleeping 2.5 seconds is longer than the one-second idle limit, so the server drops
            // both connections.
            Thread.Sleep(2500);
            // The first call after the drop must fail with the idle-timeout message.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => kbpDidep.Generic(DBNull.Value, out object dataOut)).Message);
            object parametros = DBNull.Value;
            // The next call on the same object must succeed after logging in again. "vacio" never
            // gets rows, so recsOut is 0.
            kbpDidep.AS_GetRecords("vacio", -1, out int recsOut, 0, "", ref parametros, ref OwnerData);
            Assert.Equal(0, recsOut);
            // The client whose login was refused must report the login error, not the idle-timeout
            // message.
            Assert.Equal("Usuario no válido", Assert.Throws<COMException>(() => rechazado.AS_GetRecords("vacio", -1, out recsOut, 0, "", ref parametros, ref OwnerData)).Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KBpDidep kbpDidep = Conectar(Puerto, "usuario");
            kbpDidep.Dispose();
            // After Dispose, any call must fail as a COMException.
            Assert.Throws<COMException>(() => kbpDidep.GenerarRMT(new object[] { 1 }));
        }
    }
}
