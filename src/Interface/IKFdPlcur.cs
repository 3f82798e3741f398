/*
 * Defines the COM-visible contract, under its fixed interface id, for the setup, login, generic,
 * date, output, path, company, SQL and remote-function calls; the provider calls of KFdPlcur are
 * not part of it.
 */
using System;
using System.Runtime.InteropServices;

namespace KFdPlcurBD
{

    [Guid("35117624-396A-4FD8-BFF3-90FBB30CA9FF")]
    [ComVisible(true)]
	public interface IKFdPlcur
    {

		void Set_Appserver(string serverAddress, string serviceName);
		/// <summary>
		/// In KFdPlcur, a failed connection yields 1 with error text instead of an exception.
		/// </summary>
		int ProgramLogin(object p_data_in, out object p_data_out,out string p_txtError);
		int Generic( object pDataIN, out  object pDataOUT);
		DateTime BuscarFechaServidor()  ;
		 void ActualizarSalidas(string pStCodProg) ;
		 void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string  pStCodUsua, out object pDataOUT);
		 int GenerarRMT(object pDataIN)  ;
		 void  AsignaEmpresa(object pDataIN) ;
	    int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) ;
		 int  ExecRemoteFunction(string FunctionName, object pDataIn, out object pDataOut,out string pStError) ;

	}
}
