/*
 * Checks each KFdPlcur call against what ProgramService does with the values it receives. xUnit
 * builds a new instance per test, so each test starts logged in as juan on its own host, which
 * Dispose aborts. Packets stored through AS_ApplyUpdates sit in a static dictionary of
 * ProgramService and stay visible to later tests in the process. DropConnection swaps in a new
 * host at the same address, leaving KFdPlcur on a session that is not logged in.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KFdPlcurBD;
using ProgramServer;
using Xunit;

// Each test starts the stand-in server on a port of its own and connects KFdPlcur as the COM host does.
public class KFdPlcurTests : IDisposable
{
    readonly string address;
    ServiceHost host;
    readonly KFdPlcur server = new KFdPlcur();

    public KFdPlcurTests()
    {
        // Port 0 makes the system pick a free port; stopping the listener releases it for
        // ProgramService to bind.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        address = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = ProgramService.Start(address, "KFdPlcur");
        server.Set_Appserver(address, "KFdPlcur");
        object dataOut;
        string error;
        // ProgramService refuses every call but ProgramLogin until a login sets its user.
        Assert.Equal(0, server.ProgramLogin(new object[] { "juan", "clave" }, out dataOut, out error));
    }

    public void Dispose()
    {
        host.Abort();
    }

    [Fact]
    public void ProgramLogin_AcceptsUserAndPassword_RefusesEmptyPassword()
    {
        object dataOut;
        string error;
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out error));
        Assert.Equal(new object[] { "ana" }, (object[])dataOut);

        Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
        Assert.Equal("Usuario o clave inválidos", error);

        host.Abort();
        // With no server listening, a failed login is expected as return code 1 with an error
        // text, not as an exception.
        Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out error));
        Assert.NotEqual("", error);
    }

    [Fact]
    public void AS_Read_GivesBackTheKeptPacket()
    {
        byte[] packet = { 1, 2, 3 };
        int errors;
        object owner = "";
        server.AS_ApplyUpdates("Nomina", packet, 0, out errors, ref owner);

        int recsOut;
        object parameters = DBNull.Value;
        Assert.Equal(packet, server.AS_GetRecords("Nomina", -1, out recsOut, 0, null, ref parameters, ref owner));
        Assert.Equal(1, recsOut);
        // Params is expected back as the empty string, whether DBNull or an array was passed.
        Assert.Equal("", parameters);
        parameters = new object[] { "2026" };
        server.AS_GetRecords("Nomina", -1, out recsOut, 0, "", ref parameters, ref owner);
        Assert.Equal("", parameters);
        Assert.Equal("Nomina", server.AS_GetParams("Nomina", ref owner));
        // Contains, not Equal, since the static dictionary may also hold providers from other
        // tests.
        Assert.Contains("Nomina", ((string)server.AS_GetProviderNames()).Split(','));
        Assert.Equal("fila", server.AS_RowRequest("Nomina", "fila", 1, ref owner));
        // ProgramService returns the array's length: DBNull arrives as one element, giving 1.
        Assert.Equal(1, server.AS_DataRequest("Nomina", DBNull.Value));
        Assert.Equal(2, server.AS_DataRequest("Nomina", new object[] { "a", "b" }));
    }

    [Fact]
    public void AS_Write_AppliesAndExecutes()
    {
        int errors;
        object owner = "";
        // ProgramService returns null, which is expected back as DBNull.Value.
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Cargos", new byte[] { 9 }, 0, out errors, ref owner));
        Assert.Equal(0, errors);

        object parameters = "";
        server.AS_Execute("Cargos", "delete from cargos", ref parameters, ref owner);
        // ProgramService copies CommandText into Params, so the ref argument comes back holding
        // it.
        Assert.Equal("delete from cargos", parameters);
    }

    [Fact]
    public void Generic_SendsOneEmptyElementForDBNull()
    {
        object dataOut;
        // ProgramService echoes the array and returns its length, so DBNull is sent as one empty
        // string.
        Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, (object[])dataOut);
        Assert.Equal(2, server.Generic(new object[] { "a", 7 }, out dataOut));
    }

    [Fact]
    public void BuscarFechaServidor_GivesTheServersDate()
    {
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_ServerFaultComesBackAsCOMException()
    {
        server.ActualizarSalidas("NOM001");
        // The FaultException's text is expected as the COMException's Message.
        COMException ex = Assert.Throws<COMException>(() => server.ActualizarSalidas(""));
        Assert.Equal("Código de programa vacío", ex.Message);
    }

    [Fact]
    public void BuscarPathProgramaArreglo_GivesAPathPerProgram()
    {
        object dataOut;
        server.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "C:\\Kactus", "A", "juan", out dataOut);
        // ProgramService builds pStParams + \ + program: C:\Kactus and NOM001 give
        // C:\Kactus\NOM001.
        Assert.Equal(new object[] { "C:\\Kactus\\NOM001", "C:\\Kactus\\NOM002" }, (object[])dataOut);
    }

    [Fact]
    public void GenerarRMT_CountsWhatItWasGiven()
    {
        Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void AsignaEmpresa_CompanyShowsInEjecutarSQL()
    {
        server.AsignaEmpresa(new object[] { "EMP01" });
        object dataOut;
        string error;
        Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        // EjecutarSQL returns the session's user and company, then the first input.
        Assert.Equal(new object[] { "juan", "EMP01", "select 1" }, (object[])dataOut);
    }

    [Fact]
    public void ExecRemoteFunction_GetsNameAndArguments()
    {
        object dataOut;
        string error;
        Assert.Equal(2, server.ExecRemoteFunction("Liquidar", new object[] { "2026", 12 }, out dataOut, out error));
        // The count 2 leaves out the name, which ProgramService puts ahead of the arguments.
        Assert.Equal(new object[] { "Liquidar", "2026", 12 }, (object[])dataOut);
    }

    // Under Mono the first call after a dropped connection times out.
    [Fact]
    public void DroppedConnection_ReinitializingCallsLogInAgain_WritesAreNotResent_OthersReportInactivity()
    {
        server.AsignaEmpresa(new object[] { "EMP01" });
        DropConnection();
        int recsOut;
        object parameters = "";
        object owner = "";
        // The new session has no user, yet this read must not throw, so KFdPlcur is expected to
        // log in again for it.
        server.AS_GetRecords("Nomina", -1, out recsOut, 0, "", ref parameters, ref owner);

        DropConnection();
        object dataOut;
        string error;
        COMException ex = Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
        Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        // juan shows a new login with the first credentials; the company is empty because the new
        // session starts empty and AsignaEmpresa is not repeated.
        Assert.Equal(new object[] { "juan", "", "select 1" }, (object[])dataOut);

        DropConnection();
        int errors;
        // Writes are expected to fail rather than be resent on the new session.
        Assert.Throws<COMException>(() => server.AS_ApplyUpdates("Cargos", new byte[] { 9 }, 0, out errors, ref owner));

        DropConnection();
        ex = Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut));
        Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
    }

    void DropConnection()
    {
        host.Abort();
        host = ProgramService.Start(address, "KFdPlcur");
    }

    [Fact]
    public void Dispose_ClosesTheChannel()
    {
        server.Dispose();
        object dataOut;
        // After Dispose, calls are expected to fail as COMException.
        Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut));
    }
}
