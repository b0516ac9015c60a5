/*
 * Holds and formats contact data. recContactName keeps the five parts of a person's name, SetText
 * splits one string into them, and GetText hands the parts to ContactFormat, which joins the
 * non-blank ones in the chosen order. recAddress keeps postal, phone and web fields and turns the
 * postal ones into one text. The interfaces let other records expose an ID, a name, an address or
 * a lookup code and name in these shapes.
 */
using System;
using System.Collections.Generic;

namespace MELDADEX.APP.Common
{
	public enum ContactNameFormat
	{
		/// <summary>"Title First Middle Last Suffix".</summary>
		FirstLast = 0,
		/// <summary>"Last, First Middle".</summary>
		LastComaFirst,
	}

	[Flags]
	public enum ContactNameFormatOptions
	{
		None = 0,
	}

	/// <summary>
	/// The parts of a person's name.
	/// </summary>
	public interface IContactName
	{
		string Title { get; }
		string First { get; }
		string Middle { get; }
		string Last { get; }
		string Suffix { get; }
		string GetText(ContactNameFormat format = ContactNameFormat.FirstLast);
		/// <summary>
		/// Splits a full name ("First Middle Last" or "Last, First Middle") into the parts.
		/// </summary>
		void SetText(string text);
		void Copy(IContactName name);
		void Copy(string title, string first, string middle, string last, string suffix);
	}

	[Serializable]
	public class recContactName : IContactName
	{
		public string Title { get; set; }
		public string First { get; set; }
		public string Middle { get; set; }
		public string Last { get; set; }
		public string Suffix { get; set; }

		public string GetText(ContactNameFormat format = ContactNameFormat.FirstLast)
		{
			return ContactFormat.GetName(this, format);
		}

		public string GetText(ContactNameFormatOptions options)
		{
			return ContactFormat.GetName(this, options);
		}

		public void SetText(string text)
		{
			// Every part is cleared first, Title and Suffix included, so a blank text leaves an
			// empty name. The parser below never sets Title or Suffix.
			this.Copy(null, null, null, null, null);
			if (String.IsNullOrWhiteSpace(text)) return;
			// With a comma, "Smith, John A" gives comma 5: Last is "Smith", and the words after
			// the comma, "John" and "A", become First and Middle.
			int comma = text.IndexOf(',');
			// With no comma, IndexOf gives -1, so Substring(0) splits the whole text. "John Paul
			// Smith" then gives Last "Smith" (the last word), First "John" and Middle "Paul"; a
			// single word becomes Last alone.
			List<string> parts = new List<string>(text.Substring(comma + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			if (comma >= 0) this.Last = text.Substring(0, comma).Trim();
			else if (parts.Count > 0) { this.Last = parts[parts.Count - 1]; parts.RemoveAt(parts.Count - 1); }
			if (parts.Count > 0) { this.First = parts[0]; parts.RemoveAt(0); }
			// Every word left after First goes into Middle, joined by single spaces.
			if (parts.Count > 0) this.Middle = String.Join(" ", parts);
		}

		public void Copy(IContactName name)
		{
			// A null source clears every part.
			if (name == null) this.Copy(null, null, null, null, null);
			else this.Copy(name.Title, name.First, name.Middle, name.Last, name.Suffix);
		}

		public void Copy(string title, string first, string middle, string last, string suffix)
		{
			this.Title = title;
			this.First = first;
			this.Middle = middle;
			this.Last = last;
			this.Suffix = suffix;
		}
	}

	/// <summary>
	/// Formats names for display.
	/// </summary>
	public static class ContactFormat
	{
		public static string GetName(IContactName name)
		{
			return GetName(name, ContactNameFormat.FirstLast);
		}

		public static string GetName(IContactName name, ContactNameFormatOptions options)
		{
			return GetName(name, ContactNameFormat.FirstLast);
		}

		public static string GetName(IContactName name, ContactNameFormat format)
		{
			if (name == null) return String.Empty;
			// Last "Smith" with First "John" and no Middle gives "Smith, John". The comma is
			// dropped when either side is empty, leaving just the side that has text.
			if (format == ContactNameFormat.LastComaFirst)
			{
				string rest = Join(name.First, name.Middle);
				return String.IsNullOrEmpty(name.Last) ? rest : String.IsNullOrEmpty(rest) ? name.Last : name.Last + ", " + rest;
			}
			return Join(name.Title, name.First, name.Middle, name.Last, name.Suffix);
		}

		private static string Join(params string[] parts)
		{
			// Null, empty and whitespace-only parts are skipped, so no doubled, leading or
			// trailing spaces appear.
			return String.Join(" ", Array.FindAll(parts, p => !String.IsNullOrWhiteSpace(p)));
		}
	}
}

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// A record with an ID.
	/// </summary>
	public interface IRecord
	{
		int ID { get; }
	}

	/// <summary>
	/// A postal and electronic address.
	/// </summary>
	public interface IContactAddress
	{
		string Address1 { get; }
		string Address2 { get; }
		string City { get; }
		string State { get; }
		string Zip { get; }
		string Country { get; }
		string Phone { get; }
		string Mobile { get; }
		string Fax { get; }
		string EMail { get; }
		string HomePage { get; }
	}

	/// <summary>
	/// A person or company that can be linked to an account. Its ID comes from IRecord, so an
	/// interface that extends both has one ID.
	/// </summary>
	public interface IContact : IRecord
	{
		string Number { get; }
		string Name { get; }
		string FullName { get; }
		string JobTitle { get; }
		string Company { get; }
		IContactName DetailName { get; }
		IContactAddress Address { get; }
	}

	[Serializable]
	public class recAddress : IContactAddress
	{
		public string Address1 { get; set; }
		public string Address2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zip { get; set; }
		public string Country { get; set; }
		public string Phone { get; set; }
		public string Mobile { get; set; }
		public string Fax { get; set; }
		public string EMail { get; set; }
		public string HomePage { get; set; }
		public string IM { get; set; }

		/// <summary>
		/// The address as text: its lines joined by new lines (multiline), else by commas.
		/// </summary>
		public string Format(bool multiline)
		{
			// City, State and Zip share one line. With Address1 "1 Main St", City "Springfield",
			// Zip "12345" and the rest blank, the single-line form is "1 Main St, Springfield
			// 12345".
			string cityLine = String.Join(" ", Array.FindAll(new[] { this.City, this.State, this.Zip }, p => !String.IsNullOrWhiteSpace(p)));
			string[] lines = Array.FindAll(new[] { this.Address1, this.Address2, cityLine, this.Country }, p => !String.IsNullOrWhiteSpace(p));
			return String.Join(multiline ? Environment.NewLine : ", ", lines);
		}

		public void Copy(IContactAddress a)
		{
			// A null source sets each copied field to null; IM is not among the copied fields and
			// keeps its value.
			this.Address1 = a == null ? null : a.Address1;
			this.Address2 = a == null ? null : a.Address2;
			this.City = a == null ? null : a.City;
			this.State = a == null ? null : a.State;
			this.Zip = a == null ? null : a.Zip;
			this.Country = a == null ? null : a.Country;
			this.Phone = a == null ? null : a.Phone;
			this.Mobile = a == null ? null : a.Mobile;
			this.Fax = a == null ? null : a.Fax;
			this.EMail = a == null ? null : a.EMail;
			this.HomePage = a == null ? null : a.HomePage;
		}
	}
}

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// A record that a look-up field shows by code and name.
	/// </summary>
	public interface ILookupable
	{
		string LookupCode { get; }
		string LookupName { get; }
	}
}
