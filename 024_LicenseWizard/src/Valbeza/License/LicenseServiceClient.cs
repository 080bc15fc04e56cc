/*
 * A WCF client for the licence service, with the message contracts and XML types its five calls
 * use. Each call has two layers. The explicit interface members pass a body object straight to the
 * channel. The public methods take the inner element, wrap it in that body object, call through
 * the interface, and unwrap the answer. Each body carries exactly one element in the licence
 * namespace, which holds one message object. Requests that would send nothing back (the
 * transaction-complete and report calls) return void.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

// The client of the licence service and its messages, as LicenseServiceHelper uses them. Each call
// sends one element (Authentication, LicenseRequest, ...) that holds one message of version 2; the
// answers hold status ("E" is an error), msgcode, msgtext, url and parameters with the call's data.
namespace LicenseWizard.Valbeza.License
{
    public partial class LicenseServiceClient : ClientBase<LicenseService>, LicenseService
    {
        /// <summary>The endpoint named by the contract in the application's configuration.</summary>
        public LicenseServiceClient() { }

        /// <summary>
        /// Used when the binding and address are chosen in code instead of coming from
        /// configuration.
        /// </summary>
        public LicenseServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        /// <summary>
        /// The explicit implementations keep the body-object signatures off the class's public
        /// surface, so callers see only the unwrapped methods below.
        /// </summary>
        AuthenticationResponse1 LicenseService.Authentication(AuthenticationRequest request) { return Channel.Authentication(request); }
        void LicenseService.CustomerLicensingReport(CustomerLicensingReport1 request) { Channel.CustomerLicensingReport(request); }
        LicenseFileRequestResponse1 LicenseService.LicenseFileRequest(LicenseFileRequestRequest request) { return Channel.LicenseFileRequest(request); }
        LicenseRequestResponse1 LicenseService.LicenseRequest(LicenseRequestRequest request) { return Channel.LicenseRequest(request); }
        void LicenseService.TransactionComplete(TransactionComplete1 request) { Channel.TransactionComplete(request); }

        /// <summary>
        /// The cast sends the call to the explicit member above; a plain call would bind to this
        /// public method instead.
        /// </summary>
        public AuthenticationResponse Authentication(Authentication Authentication1)
        {
            return ((LicenseService)this).Authentication(new AuthenticationRequest { Authentication = Authentication1 }).AuthenticationResponse;
        }

        public void CustomerLicensingReport(CustomerLicensingReport CustomerLicensingReport1)
        {
            ((LicenseService)this).CustomerLicensingReport(new CustomerLicensingReport1 { CustomerLicensingReport = CustomerLicensingReport1 });
        }

        public LicenseFileRequestResponse LicenseFileRequest(LicenseFileRequest LicenseFileRequest1)
        {
            return ((LicenseService)this).LicenseFileRequest(new LicenseFileRequestRequest { LicenseFileRequest = LicenseFileRequest1 }).LicenseFileRequestResponse;
        }

        public LicenseRequestResponse LicenseRequest(LicenseRequest LicenseRequest1)
        {
            return ((LicenseService)this).LicenseRequest(new LicenseRequestRequest { LicenseRequest = LicenseRequest1 }).LicenseRequestResponse;
        }

        public void TransactionComplete(TransactionComplete TransactionComplete1)
        {
            ((LicenseService)this).TransactionComplete(new TransactionComplete1 { TransactionComplete = TransactionComplete1 });
        }
    }

    /// <summary>
    /// Holds the licence namespace that every body member and message type below is placed in.
    /// </summary>
    static class Ns
    {
        public const string License = "https://apps.licensing.example/appserver/LicenseService";
    }

    /// <summary>
    /// Unwrapped: the body's root is the member itself, an element named after the field in the
    /// licence namespace, with no operation wrapper around it.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class AuthenticationRequest { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public Authentication Authentication; }
    [MessageContract(IsWrapped = false)]
    public class AuthenticationResponse1 { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public AuthenticationResponse AuthenticationResponse; }
    [MessageContract(IsWrapped = false)]
    public class LicenseRequestRequest { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public LicenseRequest LicenseRequest; }
    [MessageContract(IsWrapped = false)]
    public class LicenseRequestResponse1 { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public LicenseRequestResponse LicenseRequestResponse; }
    [MessageContract(IsWrapped = false)]
    public class LicenseFileRequestRequest { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public LicenseFileRequest LicenseFileRequest; }
    [MessageContract(IsWrapped = false)]
    public class LicenseFileRequestResponse1 { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public LicenseFileRequestResponse LicenseFileRequestResponse; }
    [MessageContract(IsWrapped = false)]
    public class TransactionComplete1 { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public TransactionComplete TransactionComplete; }
    [MessageContract(IsWrapped = false)]
    public class CustomerLicensingReport1 { [MessageBodyMember(Namespace = Ns.License, Order = 0)] public CustomerLicensingReport CustomerLicensingReport; }

    /// <summary>
    /// AnonymousType keeps this type's name out of the schema, so only the element and its one
    /// child message appear; the child takes the field's name.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class Authentication { public authenticationRequestMsgV2 AuthenticationRequestMsg; }
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class AuthenticationResponse { public authenticationResponseMsg AuthenticationResponseMsg; }
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class LicenseRequest { public licenseRequestMsgV2 LicenseRequestMsg; }
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class LicenseRequestResponse { public licenseRequestResponseMsg LicenseRequestResponseMsg; }
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class LicenseFileRequest { public licenseFileRequestMsgV2 LicenseFileRequestMsg; }
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class LicenseFileRequestResponse { public licenseFileRequestResponseMsg LicenseFileRequestResponseMsg; }
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class TransactionComplete { public transactionCompleteRequestMsgV2 TransactionCompleteRequestMsg; }
    [XmlType(AnonymousType = true, Namespace = Ns.License)]
    public class CustomerLicensingReport { public customerLicensingReportRequestMsgV2 CustomerLicensingReportRequestMsg; }

    // The messages: version 2 of each request keeps the fields of the first version.
    [XmlType(Namespace = Ns.License)]
    public class authenticationRequestMsg
    {
        /// <summary>
        /// Every field is a string, flags and version included. XmlSerializer writes them as
        /// elements in declaration order and leaves out those that are null, so unset fields are
        /// not sent.
        /// </summary>
        public string requestorid, requestsrc, version, username, password, custnum, currententitlementtype,
            currententitlementvalue, licensetype, locale, upgradeneeded;
    }
    /// <summary>
    /// It adds no fields, so version 2 sends exactly the fields of the first version under its own
    /// type.
    /// </summary>
    [XmlType(Namespace = Ns.License)]
    public class authenticationRequestMsgV2 : authenticationRequestMsg { }
    [XmlType(Namespace = Ns.License)]
    public class authenticationResponseMsg { public string status, msgcode, msgtext, url, parameters, authid; }

    [XmlType(Namespace = Ns.License)]
    public class licenseRequestMsg
    {
        public string requestorid, requestsrc, version, authid, hardwaretype, hardwareid, username, currententitlementtype,
            currententitlementvalue, licensetype, productfamily, upgradeflag, priorproductcode, locale;
    }
    [XmlType(Namespace = Ns.License)]
    public class licenseRequestMsgV2 : licenseRequestMsg { }
    /// <summary>
    /// pollinterval arrives as text. BeginGetLicense waits at least one second between polls,
    /// whatever value the helper returns.
    /// </summary>
    [XmlType(Namespace = Ns.License)]
    public class licenseRequestResponseMsg { public string status, msgcode, msgtext, url, parameters, requestid, pollinterval; }

    /// <summary>
    /// Carries authid and requestid, the same names the authentication and licence-request answers
    /// return.
    /// </summary>
    [XmlType(Namespace = Ns.License)]
    public class licenseFileRequestMsg { public string requestorid, requestsrc, version, authid, requestid, locale; }
    [XmlType(Namespace = Ns.License)]
    public class licenseFileRequestMsgV2 : licenseFileRequestMsg { }
    /// <summary>
    /// BeginGetLicense keeps polling until the helper's GetLicenseFile returns a value, and that
    /// text becomes LicenseText.
    /// </summary>
    [XmlType(Namespace = Ns.License)]
    public class licenseFileRequestResponseMsg { public string status, msgcode, msgtext, url, parameters, licensefile; }

    /// <summary>
    /// The call returns nothing, so no response message is defined for it.
    /// </summary>
    [XmlType(Namespace = Ns.License)]
    public class transactionCompleteRequestMsg { public string requestorid, requestsrc, version, authid, requestid; }
    [XmlType(Namespace = Ns.License)]
    public class transactionCompleteRequestMsgV2 : transactionCompleteRequestMsg { }

    /// <summary>
    /// Only a version 2 class exists here; unlike the others, it declares its fields itself instead
    /// of inheriting them.
    /// </summary>
    [XmlType(Namespace = Ns.License)]
    public class customerLicensingReportRequestMsgV2 { public string requestorid, requestsrc, version, authid, requestid, attribute1; }
}
