/*
 * Turns mail addresses into lists of feature strings. A mailbox adds its address, display name and
 * domain part, each only when non-empty. A group adds its name plus the features of each member
 * address. The collection overloads concatenate these per item.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.Tools.Spam
{
	/// <summary>
	/// Splits MailBoxCollection into words.
	/// </summary>
	class MailBoxCollectionFeatureExtractor
	{
		public List<string> GetFeaturesFrom(MailBox? address)
		{
			List<string> list = new List<string>();
			// A null mailbox adds no features rather than throwing, so missing From or Sender
			// fields are harmless.
			if (address is null)
				return list;

			if (String.IsNullOrEmpty(address.Address) == false)
				list.Add(address.Address);
			if (String.IsNullOrEmpty(address.Name) == false)
				list.Add(address.Name);
			if (String.IsNullOrEmpty(address.DomainPart) == false)
				list.Add(address.DomainPart);
			return list;
		}

		List<string> GetFeaturesFrom(MailGroup? address)
		{
			List<string> list = new List<string>();

			if (address is null)
				return list;

			if (String.IsNullOrEmpty(address.Name) == false)
				list.Add(address.Name);

			// Each member goes through the MailAddress overload, which dispatches back to the
			// mailbox or group overload.
			foreach (MailAddress? mb in address.Addresses)
			{
				list.AddRange(GetFeaturesFrom(mb));
			}

			return list;
		}

		List<string> GetFeaturesFrom(MailAddress? address)
		{
			List<string> list = new List<string>();

			if (address is null)
				return list;

			// Anything that is not a MailBox is treated as a MailGroup by this cast.
			if (address is MailBox box)
				list.AddRange(GetFeaturesFrom(box));
			else
				list.AddRange(GetFeaturesFrom((MailGroup) address));

			return list;
		}

		public List<string> GetFeaturesFrom(IList<MailBox> list)
		{
			List<string> result = new List<string>();
			foreach (MailBox item in list)
			{
				result.AddRange(GetFeaturesFrom(item));
			}
			return result;
		}

		/// <summary>
		/// Features are appended in list order, and an item that contributes nothing leaves no gap.
		/// </summary>
		public List<string> GetFeaturesFrom(IList<MailAddress> list)
		{
			List<string> result = new List<string>();
			foreach (MailAddress item in list)
			{
				result.AddRange(GetFeaturesFrom(item));
			}
			return result;
		}
	}
}
