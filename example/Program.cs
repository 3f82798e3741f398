/*
 * Logs in with the user and password arguments, prints the server's date and provider names, and
 * disposes the connection; a refused login prints the reason and exits with 1.
 */
using System;
using KFdPlcurBD;

// Does the COM host's part: Example host:port service user password
class Program
{
    static int Main(string[] args)
    {
        KFdPlcur server = new KFdPlcur();
        server.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1)
        {
            Console.WriteLine("Login refused: " + error);
            return 1;
        }
        Console.WriteLine("Server date: " + server.BuscarFechaServidor());
        Console.WriteLine("Providers: " + server.AS_GetProviderNames());
        server.Dispose();
        return 0;
    }
}
