//------------------------------------------------------------------------------
// Client proxy of the SaaS parsing web service (SOAP 1.1), in the form a web reference
// generates. Both editors use the same XML namespace and element names.
//------------------------------------------------------------------------------

using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Pelriren.SkillsEditor.ParsingService
{
    [WebServiceBinding(Name = "ServicesSoap", Namespace = Services.XmlNamespace)]
    public partial class Services : SoapHttpClientProtocol
    {
        /// <summary>
        /// Every SOAP action and request, response and type namespace in this file is built from
        /// this value, so the ListData action, for example, is this namespace followed by
        /// "ListData".
        /// </summary>
        public const string XmlNamespace = "http://pelriren.example/ParsingService/";

        /// <summary>
        /// Wrapped literal style: the arguments travel as child elements of one element named after
        /// the method, and each child is named after its parameter (type, accountId, serviceKey).
        /// </summary>
        [SoapDocumentMethod(XmlNamespace + "ListData", RequestNamespace = XmlNamespace, ResponseNamespace = XmlNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ListDataResult ListData(string type, string accountId, string serviceKey)
        {
            // Invoke matches the array to the method's parameters by position, so the order must
            // stay that of the signature; the first element of the returned array is the
            // deserialized result element.
            object[] results = Invoke("ListData", new object[] { type, accountId, serviceKey });
            return (ListDataResult)results[0];
        }

        [SoapDocumentMethod(XmlNamespace + "GetData", RequestNamespace = XmlNamespace, ResponseNamespace = XmlNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public GetDataResult GetData(string name, string accountId, string serviceKey)
        {
            // The same pattern as ListData: the name, account ID and service key go in signature
            // order, and the single returned part is cast to its result type.
            object[] results = Invoke("GetData", new object[] { name, accountId, serviceKey });
            return (GetDataResult)results[0];
        }

        [SoapDocumentMethod(XmlNamespace + "SetData", RequestNamespace = XmlNamespace, ResponseNamespace = XmlNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public SetDataResult SetData(SetDataRequest request, string accountId, string serviceKey)
        {
            // The request object is serialized as one nested element holding its properties as
            // child elements, followed by the account ID and service key.
            object[] results = Invoke("SetData", new object[] { request, accountId, serviceKey });
            return (SetDataResult)results[0];
        }

        [SoapDocumentMethod(XmlNamespace + "DeleteData", RequestNamespace = XmlNamespace, ResponseNamespace = XmlNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DeleteDataResult DeleteData(string name, string accountId, string serviceKey)
        {
            // DeleteData sends only the list name with the credentials; its result type adds
            // nothing to the status fields.
            object[] results = Invoke("DeleteData", new object[] { name, accountId, serviceKey });
            return (DeleteDataResult)results[0];
        }
    }

    [XmlType(Namespace = Services.XmlNamespace)]
    public partial class Result
    {
        /// <summary>
        /// Each call's result type derives from Result, so every answer carries these three status
        /// texts next to its own data.
        /// </summary>
        public string Code { get; set; }

        public string SubCode { get; set; }

        public string Message { get; set; }
    }

    [XmlType(Namespace = Services.XmlNamespace)]
    public partial class ListDataResult : Result
    {
        /// <summary>
        /// The list is deserialized from a DataList element with one Data child per list; an answer
        /// without that element leaves the array null.
        /// </summary>
        public Data[] DataList { get; set; }
    }

    [XmlType(Namespace = Services.XmlNamespace)]
    public partial class GetDataResult : Result
    {
        /// <summary>
        /// The taxonomies, then the skills.
        /// </summary>
        public string[] Content { get; set; }
    }

    [XmlType(Namespace = Services.XmlNamespace)]
    public partial class SetDataResult : Result
    {
    }

    [XmlType(Namespace = Services.XmlNamespace)]
    public partial class DeleteDataResult : Result
    {
    }

    /// <summary>
    /// One list of the account. The properties stand in the order that SaasForm's grid reads:
    /// 0 Key, 1 Name, 2 Type, 3 Culture, 4 Timestamp (UTC text).
    /// </summary>
    [XmlType(Namespace = Services.XmlNamespace)]
    public partial class Data
    {
        public string Key { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Culture { get; set; }

        /// <summary>
        /// Kept as a string, so the serializer passes the service's text through without parsing it
        /// as a date.
        /// </summary>
        public string Timestamp { get; set; }
    }

    [XmlType(Namespace = Services.XmlNamespace)]
    public partial class SetDataRequest
    {
        /// <summary>
        /// The serializer names each request element after its property, so renaming a property
        /// changes what is sent.
        /// </summary>
        public string Name { get; set; }

        public string Culture { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// The taxonomies, then the skills.
        /// </summary>
        public string[] Content { get; set; }
    }
}
