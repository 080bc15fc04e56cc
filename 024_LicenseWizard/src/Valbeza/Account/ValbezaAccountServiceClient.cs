/*
 * A WCF client for the account service and the message contracts its three calls send and receive.
 * The constructor takes the binding and address from the caller, and each public method passes its
 * request object to the channel and returns the response object unchanged.
 * LicenseService.CallAccountService builds one client per call with a BasicHttpBinding and reads
 * only the @return field of the answer. Each contract puts its members under the wrapper element
 * in their given Order, with an empty namespace.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

// The client of the account service and its messages: each call is wrapped in an element named
// after the operation; its answer holds "return".
namespace LicenseWizard.Valbeza.Account
{
    public partial class ValbezaAccountServiceClient : ClientBase<ValbezaAccountService>, ValbezaAccountService
    {
        /// <summary>
        /// No configuration endpoint is read; the binding and address come entirely from the
        /// caller.
        /// </summary>
        public ValbezaAccountServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public createAccountResponse1 createAccount(createAccountRequest request) { return Channel.createAccount(request); }
        public getAccountDataResponse1 getAccountData(getAccountDataRequest request) { return Channel.getAccountData(request); }
        public isPasswordResponse1 isPassword(isPasswordRequest request) { return Channel.isPassword(request); }
    }

    /// <summary>
    /// The one namespace shared by the call wrappers and by the ldapPerson type, so the contracts
    /// and the person stay in step.
    /// </summary>
    static class Ns
    {
        public const string Account = "http://webservices.valbeza.example/";
    }

    /// <summary>An account's person, under the LDAP attribute names.</summary>
    [XmlType(Namespace = Ns.Account)]
    public class ldapPerson
    {
        /// <summary>
        /// The person type lies in the account namespace, but Unqualified writes its child elements
        /// without a namespace. The attribute applies to every field declared with it here.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string mail, givenName, sn, title, o, street, l, st, postalCode, c, telephoneNumber;
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool student;
    }

    /// <summary>
    /// Wrapped body: one createAccount element holding person, then password, as children in no
    /// namespace.
    /// </summary>
    [MessageContract(WrapperName = "createAccount", WrapperNamespace = Ns.Account, IsWrapped = true)]
    public class createAccountRequest
    {
        [MessageBodyMember(Namespace = "", Order = 0)] public ldapPerson person;
        [MessageBodyMember(Namespace = "", Order = 1)] public string password;
    }
    [MessageContract(WrapperName = "createAccountResponse", WrapperNamespace = Ns.Account, IsWrapped = true)]
    public class createAccountResponse1 { [MessageBodyMember(Namespace = "", Order = 0)] public bool @return; }

    [MessageContract(WrapperName = "getAccountData", WrapperNamespace = Ns.Account, IsWrapped = true)]
    public class getAccountDataRequest
    {
        [MessageBodyMember(Namespace = "", Order = 0)] public string username;
        [MessageBodyMember(Namespace = "", Order = 1)] public string password;
    }
    [MessageContract(WrapperName = "getAccountDataResponse", WrapperNamespace = Ns.Account, IsWrapped = true)]
    public class getAccountDataResponse1 { [MessageBodyMember(Namespace = "", Order = 0)] public ldapPerson @return; }

    [MessageContract(WrapperName = "isPassword", WrapperNamespace = Ns.Account, IsWrapped = true)]
    public class isPasswordRequest
    {
        [MessageBodyMember(Namespace = "", Order = 0)] public string username;
        [MessageBodyMember(Namespace = "", Order = 1)] public string password;
    }
    [MessageContract(WrapperName = "isPasswordResponse", WrapperNamespace = Ns.Account, IsWrapped = true)]
    public class isPasswordResponse1 { [MessageBodyMember(Namespace = "", Order = 0)] public bool @return; }
}
