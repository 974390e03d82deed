/*
 * Fetches calendar items from an Exchange Web Services endpoint over SOAP with basic
 * authentication. GetCalendarItems builds a transport-secured binding and a client that carries
 * the username and password. It then describes a calendar view bounded by the two dates and capped
 * at an embedded entry count. FindCalendarItems takes both and issues a single shallow FindItem
 * against the calendar distinguished folder. The client is closed after success, or aborted on any
 * exception, which is then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Exchange365WS;

namespace ClientPlugins.Timelines.ExchangeCalendar.LegacyApi
{
	public class ExchangeCalendarService
	{
		public static IEnumerable<CalendarItemType> GetCalendarItems(string username, string password, DateTime from, DateTime to)
		{
			Uri address = new Uri(StringResources.GetString(28545));
			BasicHttpBinding binding = new BasicHttpBinding();
			// Transport security with Basic credentials needs an HTTPS endpoint, and the username
			// and password set below are sent with each request.
			binding.Security.Mode = BasicHttpSecurityMode.Transport;
			binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
			EndpointAddress remoteAddress = new EndpointAddress(address);
			ExchangeServicePortTypeClient exchangeServicePortTypeClient = new ExchangeServicePortTypeClient(binding, remoteAddress);
			exchangeServicePortTypeClient.ClientCredentials.UserName.UserName = username;
			exchangeServicePortTypeClient.ClientCredentials.UserName.Password = password;
			// MaxEntriesReturnedSpecified must be true, or the serializer leaves
			// MaxEntriesReturned out of the request and no cap is sent.
			CalendarViewType item = new CalendarViewType
			{
				StartDate = from,
				EndDate = to,
				MaxEntriesReturned = EmbeddedData.GetInt(13),
				MaxEntriesReturnedSpecified = true
			};
			try
			{
				IEnumerable<CalendarItemType> calendarItems = FindCalendarItems(exchangeServicePortTypeClient, item);
				exchangeServicePortTypeClient.Close();
				return calendarItems;
			}
			catch
			{
				// Abort is used instead of Close because Close on a faulted channel can itself
				// throw and hide the original exception.
				exchangeServicePortTypeClient.Abort();
				throw;
			}
		}

		private static IEnumerable<CalendarItemType> FindCalendarItems(ExchangeServicePortTypeClient exchangeServicePortTypeClient, CalendarViewType calendarView)
		{
			FindItemType findItemType = new FindItemType
			{
				ParentFolderIds = new BaseFolderIdType[1] { new DistinguishedFolderIdType() }
			};
			((DistinguishedFolderIdType)findItemType.ParentFolderIds[0]).Id = DistinguishedFolderIdNameType.calendar;
			findItemType.Traversal = ItemQueryTraversalType.Shallow;
			ItemResponseShapeType itemResponseShapeType = new ItemResponseShapeType();
			itemResponseShapeType.BaseShape = DefaultShapeNamesType.AllProperties;
			findItemType.ItemShape = itemResponseShapeType;
			findItemType.Item = calendarView;
			FindItemResponse findItemResponse = exchangeServicePortTypeClient.FindItem(new FindItemRequest(null, null, null, null, DateTimePrecisionType.Seconds, null, findItemType));
			// Only the first response message is checked; any class other than Success becomes an
			// exception whose text includes the response code and message text.
			if (findItemResponse.FindItemResponse1.ResponseMessages.Items[0].ResponseClass != ResponseClassType.Success)
			{
				throw new Exception(string.Format(StringResources.GetString(28497), findItemResponse.FindItemResponse1.ResponseMessages.Items[0].ResponseCode, findItemResponse.FindItemResponse1.ResponseMessages.Items[0].MessageText));
			}
			ArrayOfRealItemsType arrayOfRealItemsType = (ArrayOfRealItemsType)((FindItemResponseMessageType)findItemResponse.FindItemResponse1.ResponseMessages.Items[0]).RootFolder.Item;
			// A null Items array means the range held no items, so callers get an empty sequence
			// instead of null.
			if (arrayOfRealItemsType.Items == null)
			{
				return new CalendarItemType[0];
			}
			// Cast is lazy, so an item that is not a CalendarItemType throws only when the result
			// is enumerated, after the client has been closed.
			return arrayOfRealItemsType.Items.Cast<CalendarItemType>();
		}
	}
}
