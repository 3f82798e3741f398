#pragma warning disable 1591

namespace ProgramDataAccess.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKFdPlcurWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IProgramService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKFdPlcurWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AS_GetRecords", ReplyAction="http://kactus/IKFdPlcurWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AS_DataRequest", ReplyAction="http://kactus/IKFdPlcurWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKFdPlcurWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AS_GetParams", ReplyAction="http://kactus/IKFdPlcurWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AS_RowRequest", ReplyAction="http://kactus/IKFdPlcurWCF/AS_RowRequestResponse")]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AS_Execute", ReplyAction="http://kactus/IKFdPlcurWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/ProgramLogin", ReplyAction="http://kactus/IKFdPlcurWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/Generic", ReplyAction="http://kactus/IKFdPlcurWCF/GenericResponse")]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKFdPlcurWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/ActualizarSalidas", ReplyAction="http://kactus/IKFdPlcurWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKFdPlcurWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/GenerarRMT", ReplyAction="http://kactus/IKFdPlcurWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/AsignaEmpresa", ReplyAction="http://kactus/IKFdPlcurWCF/AsignaEmpresaResponse")]
        void AsignaEmpresa(object[] pDataIN);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/EjecutarSQL", ReplyAction="http://kactus/IKFdPlcurWCF/EjecutarSQLResponse")]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKFdPlcurWCF/ExecRemoteFunction", ReplyAction="http://kactus/IKFdPlcurWCF/ExecRemoteFunctionResponse")]
        int ExecRemoteFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}

#pragma warning restore 1591
