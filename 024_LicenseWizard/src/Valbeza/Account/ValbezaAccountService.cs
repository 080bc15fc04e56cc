using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
namespace LicenseWizard.Valbeza.Account
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://webservices.valbeza.example/", ConfigurationName = "Valbeza.Account.ValbezaAccountService")]
    public interface ValbezaAccountService
    {
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [ServiceKnownType(typeof(ldapPerson))]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        createAccountResponse1 createAccount(createAccountRequest request);
        
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [ServiceKnownType(typeof(ldapPerson))]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        getAccountDataResponse1 getAccountData(getAccountDataRequest request);
        
        [OperationContractAttribute(Action = "", ReplyAction = "*")]
        [ServiceKnownType(typeof(ldapPerson))]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        isPasswordResponse1 isPassword(isPasswordRequest request);
    }
}
