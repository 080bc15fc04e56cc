namespace LicenseWizard.Valbeza.License {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://apps.licensing.example/appserver/LicenseService", ConfigurationName="Valbeza.License.LicenseService")]
    public interface LicenseService {
        
        // CODEGEN: Generating message contract since the operation Authentication is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(transactionCompleteRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestResponseMsg))]
        AuthenticationResponse1 Authentication(AuthenticationRequest request);
        
        // CODEGEN: Generating message contract since the operation CustomerLicensingReport is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(transactionCompleteRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestResponseMsg))]
        void CustomerLicensingReport(CustomerLicensingReport1 request);
        
        // CODEGEN: Generating message contract since the operation LicenseFileRequest is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(transactionCompleteRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestResponseMsg))]
        LicenseFileRequestResponse1 LicenseFileRequest(LicenseFileRequestRequest request);
        
        // CODEGEN: Generating message contract since the operation LicenseRequest is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(transactionCompleteRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestResponseMsg))]
        LicenseRequestResponse1 LicenseRequest(LicenseRequestRequest request);
        
        // CODEGEN: Generating message contract since the operation TransactionComplete is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(authenticationResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(transactionCompleteRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseFileRequestResponseMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestMsg))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(licenseRequestResponseMsg))]
        void TransactionComplete(TransactionComplete1 request);
    }
}
