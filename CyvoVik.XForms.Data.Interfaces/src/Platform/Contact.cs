/*
 * Holds a contact's id, name and lists of phones, faxes, addresses, emails and web sites. The
 * constructor starts every list empty, so items can be added at once without null checks.
 */
using System.Collections.Generic;

namespace CyvoVik.XForms.Data.Interfaces.Platform
{
	public class Contact
	{
		public Contact ()
		{
			this.Phones = new List<string> ();
			this.Faxes = new List<string> ();
			this.Addresses = new List<string> ();
			this.Emails = new List<string> ();
			this.WebSites = new List<string> ();
		}
		public string Id { get; set; }
		public string Name { get; set; }
		public IList<string> Phones { get; set; }
		public IList<string> Faxes { get; set; }
		public IList<string> Addresses { get; set; }
		public IList<string> Emails { get; set; }
		public IList<string> WebSites { get; set; }
	}
}
