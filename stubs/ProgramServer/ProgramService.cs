// Stand-in for the Kactus application server (the WCF service IKFdPlcurWCF), which can't be had here.
// One session per client; a session must log in before any other call. Data packets given to
// AS_ApplyUpdates are kept per provider name; the other calls echo or count what they are given.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using ProgramDataAccess.ServiceReference;

namespace ProgramServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ProgramService : IProgramService
    {
        static readonly ConcurrentDictionary<string, object> packets = new ConcurrentDictionary<string, object>();
        string user;
        string company = "";

        public static ServiceHost Start(string server, string service)
        {
            ServiceHost host = new ServiceHost(typeof(ProgramService));
            host.AddServiceEndpoint(typeof(IProgramService), new NetTcpBinding(SecurityMode.None), "net.tcp://" + server + "/" + service);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : "localhost:8523";
            string service = args.Length > 1 ? args[1] : "KFdPlcur";
            Start(server, service);
            Console.WriteLine("ProgramServer listening at net.tcp://" + server + "/" + service);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        void LoggedIn()
        {
            if (user == null)
                throw new FaultException("La sesión no ha iniciado: ingrese con ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string password = pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            if (name == "" || password == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave inválidos";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            LoggedIn();
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            LoggedIn();
            object packet;
            RecsOut = packets.TryGetValue(ProviderName, out packet) ? 1 : 0;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            LoggedIn();
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            return string.Join(",", packets.Keys.OrderBy(name => name));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            LoggedIn();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            LoggedIn();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            LoggedIn();
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            LoggedIn();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Código de programa vacío");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pArrPrograma.Select(program => (object)(pStParams + "\\" + program)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            LoggedIn();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            pDataOUT = new object[] { user, company, pDataIN[0] };
            pStError = "";
            return 0;
        }

        public int ExecRemoteFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            LoggedIn();
            pDataOut = new object[] { FunctionName }.Concat(pDataIn).ToArray();
            pStError = "";
            return pDataIn.Length;
        }
    }
}
