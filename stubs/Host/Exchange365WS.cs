// Stand-in for the generated SOAP client of the Exchange web service, a server that is not rebuilt
// here: a small WCF client with only the operation, messages and data members that the legacy
// calendar service calls.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace Exchange365WS
{
    internal static class Ns
    {
        public const string Messages = "http://schemas.microsoft.com/exchange/services/2006/messages";
        public const string Types = "http://schemas.microsoft.com/exchange/services/2006/types";
    }

    [ServiceContract(Namespace = Ns.Messages)]
    [XmlSerializerFormat]
    public interface ExchangeServicePortType
    {
        [OperationContract(Action = Ns.Messages + "/FindItem")]
        FindItemResponse FindItem(FindItemRequest request);
    }

    public class ExchangeServicePortTypeClient : ClientBase<ExchangeServicePortType>, ExchangeServicePortType
    {
        public ExchangeServicePortTypeClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public FindItemResponse FindItem(FindItemRequest request) => Channel.FindItem(request);
    }

    [MessageContract(IsWrapped = false)]
    public class FindItemRequest
    {
        [MessageHeader(Namespace = Ns.Types)] public object ExchangeImpersonation;
        [MessageHeader(Namespace = Ns.Types)] public object SerializedSecurityContext;
        [MessageHeader(Namespace = Ns.Types)] public object MailboxCulture;
        [MessageHeader(Namespace = Ns.Types)] public object RequestServerVersion;
        [MessageHeader(Namespace = Ns.Types)] public DateTimePrecisionType DateTimePrecision;
        [MessageHeader(Namespace = Ns.Types)] public object TimeZoneContext;
        [MessageBodyMember(Namespace = Ns.Messages)] public FindItemType FindItem;

        public FindItemRequest()
        {
        }

        public FindItemRequest(object exchangeImpersonation, object serializedSecurityContext, object mailboxCulture,
            object requestServerVersion, DateTimePrecisionType dateTimePrecision, object timeZoneContext, FindItemType findItem)
        {
            ExchangeImpersonation = exchangeImpersonation;
            SerializedSecurityContext = serializedSecurityContext;
            MailboxCulture = mailboxCulture;
            RequestServerVersion = requestServerVersion;
            DateTimePrecision = dateTimePrecision;
            TimeZoneContext = timeZoneContext;
            FindItem = findItem;
        }
    }

    [MessageContract(IsWrapped = false)]
    public class FindItemResponse
    {
        [MessageBodyMember(Name = "FindItemResponse", Namespace = Ns.Messages)] public FindItemResponseType FindItemResponse1;
    }

    public enum DateTimePrecisionType { Seconds }

    public enum ItemQueryTraversalType { Shallow }

    public enum DefaultShapeNamesType { AllProperties }

    public enum DistinguishedFolderIdNameType { calendar }

    public enum ResponseClassType { Success, Warning, Error }

    [XmlType(Namespace = Ns.Messages)]
    public class FindItemType
    {
        public ItemResponseShapeType ItemShape;
        [XmlElement("CalendarView", typeof(CalendarViewType))] public object Item;
        [XmlArrayItem("DistinguishedFolderId", typeof(DistinguishedFolderIdType), Namespace = Ns.Types)] public BaseFolderIdType[] ParentFolderIds;
        [XmlAttribute] public ItemQueryTraversalType Traversal;
    }

    [XmlType(Namespace = Ns.Types)]
    public class ItemResponseShapeType
    {
        public DefaultShapeNamesType BaseShape;
    }

    [XmlType(Namespace = Ns.Types)]
    public class CalendarViewType
    {
        [XmlAttribute] public int MaxEntriesReturned;
        [XmlIgnore] public bool MaxEntriesReturnedSpecified;
        [XmlAttribute] public DateTime StartDate;
        [XmlAttribute] public DateTime EndDate;
    }

    [XmlType(Namespace = Ns.Types)]
    public abstract class BaseFolderIdType
    {
    }

    [XmlType(Namespace = Ns.Types)]
    public class DistinguishedFolderIdType : BaseFolderIdType
    {
        [XmlAttribute] public DistinguishedFolderIdNameType Id;
    }

    [XmlType(Namespace = Ns.Messages)]
    public class FindItemResponseType
    {
        public ArrayOfResponseMessagesType ResponseMessages;
    }

    [XmlType(Namespace = Ns.Messages)]
    public class ArrayOfResponseMessagesType
    {
        [XmlElement("FindItemResponseMessage", typeof(FindItemResponseMessageType))] public ResponseMessageType[] Items;
    }

    [XmlType(Namespace = Ns.Messages)]
    [XmlInclude(typeof(FindItemResponseMessageType))]
    public class ResponseMessageType
    {
        public string MessageText;
        public string ResponseCode;
        [XmlAttribute] public ResponseClassType ResponseClass;
    }

    [XmlType(Namespace = Ns.Messages)]
    public class FindItemResponseMessageType : ResponseMessageType
    {
        public FindItemParentType RootFolder;
    }

    [XmlType(Namespace = Ns.Messages)]
    public class FindItemParentType
    {
        [XmlElement("Items", typeof(ArrayOfRealItemsType), Namespace = Ns.Types)] public object Item;
    }

    [XmlType(Namespace = Ns.Types)]
    public class ArrayOfRealItemsType
    {
        [XmlElement("CalendarItem", typeof(CalendarItemType))] public ItemType[] Items;
    }

    [XmlType(Namespace = Ns.Types)]
    [XmlInclude(typeof(CalendarItemType))]
    public class ItemType
    {
    }

    [XmlType(Namespace = Ns.Types)]
    public class CalendarItemType : ItemType
    {
    }
}
