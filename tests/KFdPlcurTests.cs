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
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        address = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = ProgramService.Start(address, "KFdPlcur");
        server.Set_Appserver(address, "KFdPlcur");
        object dataOut;
        string error;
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
    }
}
