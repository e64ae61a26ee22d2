/*
 * Opens the Android contacts app to create or edit a contact, and finds an existing device contact
 * that matches a given one. TryToRecoverExistingContact queries phone data rows by name or phone
 * number, and ReadContact turns the first match into a Contact. ReadContact stores the raw contact
 * id as a string in Id, which is the form LaunchUpdate parses back to a long. LaunchCreate and
 * LaunchUpdate fill a single intent through the same five field helpers. LaunchCreate passes null
 * as the contact being updated. Queries and launches go through Forms.Context cast to
 * MainActivity.
 */
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Localization;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Data.Platform;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using static CyvoVik.XForms.Data.Services;
using Xamarin.Forms;
using AC = Android.Content;
using Android.Provider;
using Android.Content;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Database;

namespace CyvoVik.XForms.Droid.Platform
{
    public class ContactService : ContactServiceBase<Contact>
    {
        /// <summary>
        /// Builds an insert intent from info's fields and hands it to the contacts app. The
        /// returned task is already complete, so callers do not wait for the user to save or
        /// cancel.
        /// </summary>
        protected override Task LaunchCreate(Contact info)
        {
            var activity = Forms.Context as MainActivity;
            var intent = new Intent("android.intent.action.INSERT");
            intent.SetType("vnd.android.cursor.dir/contact");
            intent.PutExtra("name", info.Name);
            FillIntentWithPhones(info, intent, null);
            FillIntentWithFaxes(info, intent, null);
            FillIntentWithAdresses(info, intent, null);
            FillIntentWitnEmails(info, intent, null);
            FillIntentWithWebsites(info, intent, null);
            int requestCode = 100;
            activity.StartActivityForResult(intent, requestCode);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the contacts editor on an existing contact by combining its numeric Id with the
        /// lookup key into a lookup URI. The field helpers receive updatedContact as the contact
        /// being updated. long.Parse throws if Id is not a number.
        /// </summary>
        protected override Task LaunchUpdate(Contact addressBookContact, Contact updatedContact)
        {
            var activity = Forms.Context as MainActivity;
            var intent = new Intent("android.intent.action.EDIT");
            long id = long.Parse(addressBookContact.Id);
            var lookupUri = ContactsContract.Contacts.GetLookupUri(id, GetLookupKeyFor(id));
            intent.SetDataAndType(lookupUri, "vnd.android.cursor.item/contact");
            FillIntentWithPhones(addressBookContact, intent, updatedContact);
            FillIntentWithFaxes(addressBookContact, intent, updatedContact);
            FillIntentWithAdresses(addressBookContact, intent, updatedContact);
            FillIntentWitnEmails(addressBookContact, intent, updatedContact);
            FillIntentWithWebsites(addressBookContact, intent, updatedContact);
            int requestCode = 100;
            activity.StartActivityForResult(intent, requestCode);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Queries phone rows belonging to the raw contact id and returns the lookup key from the
        /// first one. If no phone row exists for that id, the update is refused with
        /// ContactCannotBeUpdatedException.
        /// </summary>
        private string GetLookupKeyFor(long id)
        {
            ICursor cursor = (Forms.Context as MainActivity).ContentResolver.Query(
                ContactsContract.CommonDataKinds.Phone.ContentUri,
                new string[] { "lookup" },
                "name_raw_contact_id = ?",
                new string[] { id.ToString() },
                null);
            if (cursor.MoveToFirst())
            {
                return cursor.GetString(cursor.GetColumnIndex("lookup"));
            }
            throw new ContactCannotBeUpdatedException();
        }

        /// <summary>
        /// Each valid website becomes a one-item ContentValues list tagged with the website MIME
        /// type and stored under the data extra. Every iteration replaces that extra, so the intent
        /// carries only the last valid website.
        /// </summary>
        private void FillIntentWithWebsites(Contact contact, Intent intent, Contact updatingThis = null)
        {
            foreach (string website in GetValuesToAdd<string>(contact, updatingThis, x => x.WebSites))
            {
                if (IsValidContactField(website))
                {
                    var data = new List<ContentValues>();
                    var values = new ContentValues();
                    values.Put("mimetype", "vnd.android.cursor.item/website");
                    values.Put("data1", website);
                    data.Add(values);
                    intent.PutParcelableArrayListExtra("data", data.ToArray());
                }
            }
        }

        /// <summary>
        /// All valid emails go into the single email extra, so only the last one remains on the
        /// intent.
        /// </summary>
        private void FillIntentWitnEmails(Contact contact, Intent intent, Contact updatingThis = null)
        {
            foreach (string email in GetValuesToAdd<string>(contact, updatingThis, x => x.Emails))
            {
                if (IsValidContactField(email))
                {
                    intent.PutExtra("email", email);
                }
            }
        }

        private void FillIntentWithAdresses(Contact contact, Intent intent, Contact updatingThis = null)
        {
            foreach (string address in GetValuesToAdd<string>(contact, updatingThis, x => x.Addresses))
            {
                if (IsValidContactField(address))
                {
                    intent.PutExtra("postal", address);
                }
            }
        }

        private void FillIntentWithFaxes(Contact contact, Intent intent, Contact updatingThis = null)
        {
            foreach (string fax in GetValuesToAdd<string>(contact, updatingThis, x => x.Faxes))
            {
                if (IsValidContactField(fax))
                {
                    // Faxes go in the secondary phone slot with the work fax type; like the other fields,
                    // later values overwrite earlier ones.
                    intent.PutExtra("secondary_phone", fax);
                    // The phone type extra takes the integer value of the phone kind, hence the
                    // cast.
                    intent.PutExtra("secondary_phone_type", (int)PhoneDataKind.FaxWork);
                }
            }
        }

        private void FillIntentWithPhones(Contact contact, Intent intent, Contact updatingThis = null)
        {
            foreach (string phone in GetValuesToAdd<string>(contact, updatingThis, x => x.Phones))
            {
                if (IsValidContactField(phone))
                {
                    intent.PutExtra("phone", phone);
                }
            }
        }

        /// <summary>
        /// Looks for a contact whose display name contains contact.Name or whose phone matches any
        /// of its phones. READ_CONTACTS must be granted first, and a refusal throws
        /// ContactException. Returns null when no row matches.
        /// </summary>
        protected override async Task<Contact> TryToRecoverExistingContact(Contact contact)
        {
            if (!await PermissionHelper.Instance.CheckPermission("android.permission.READ_CONTACTS"))
            {
                throw new ContactException();
            }

            var selectionArgs = new List<string>();
            // The name argument goes first to line up with the first placeholder in the selection.
            // Wrapping it in % lets LIKE match it anywhere in display_name.
            selectionArgs.Add("%" + contact.Name + "%");
            string phonesSelection = "";
            foreach (string phone in contact.Phones)
            {
                // Adds one placeholder clause per phone, joined by OR. A null phone is bound as an
                // empty string, which keeps the argument count equal to the placeholder count.
                phonesSelection = phonesSelection + "(PHONE_NUMBERS_EQUAL(data1, ?) = 1) OR ";
                selectionArgs.Add(phone ?? "");
            }
            // With no phones, 1=0 keeps the inner group valid SQL and false, so only the name can
            // match. Otherwise the trailing "OR " is cut off. For example, two phones give
            // "(PHONE_NUMBERS_EQUAL(data1, ?) = 1) OR (PHONE_NUMBERS_EQUAL(data1, ?) = 1) " with
            // the arguments %name%, phone1 and phone2.
            if (contact.Phones.Count == 0)
            {
                phonesSelection = "1=0";
            }
            else
            {
                phonesSelection = phonesSelection.Substring(0, phonesSelection.Length - 3);
            }
            string selection = "(display_name like ? OR (" + phonesSelection + "))";
            ICursor cursor = (Forms.Context as MainActivity).ContentResolver.Query(
                ContactsContract.CommonDataKinds.Phone.ContentUri,
                null,
                selection,
                selectionArgs.ToArray(),
                null);
            // Only the first row is used, so when several contacts match, the cursor's order
            // decides which one is returned.
            if (cursor.MoveToFirst())
            {
                return ReadContact(cursor);
            }
            return null;
        }

        /// <summary>
        /// Builds a Contact from the current row of a phone data cursor. It then runs separate
        /// queries, each keyed by the raw contact id, for phones, emails, postal addresses and
        /// websites. Each of those cursors is closed after its rows are read.
        /// </summary>
        private Contact ReadContact(ICursor cursor)
        {
            ContentResolver resolver = (Forms.Context as MainActivity).ContentResolver;
            var contact = new Contact();
            contact.Id = cursor.GetLong(cursor.GetColumnIndex("name_raw_contact_id")).ToString();
            contact.Name = cursor.GetString(cursor.GetColumnIndex("display_name"));

            // has_phone_number is read as a string and parsed. The phone query is skipped when the
            // value is 0.
            if (int.Parse(cursor.GetString(cursor.GetColumnIndex("has_phone_number"))) > 0)
            {
                ICursor phones = resolver.Query(ContactsContract.CommonDataKinds.Phone.ContentUri, null, "name_raw_contact_id = ?", new string[] { contact.Id }, null);
                while (phones.MoveToNext())
                {
                    string number = phones.GetString(phones.GetColumnIndex("data1"));
                    // data2 holds the phone type. The three fax kinds go to Faxes, and every other
                    // value, including unrecognised ones, goes to Phones.
                    var kind = (PhoneDataKind)phones.GetInt(phones.GetColumnIndex("data2"));
                    if (kind == PhoneDataKind.FaxWork || kind == PhoneDataKind.FaxHome || kind == PhoneDataKind.OtherFax)
                    {
                        contact.Faxes.Add(number);
                    }
                    else
                    {
                        contact.Phones.Add(number);
                    }
                }
                phones.Close();
            }

            // Emails are queried without a presence check first, so a contact with none simply
            // gets an empty list.
            ICursor emails = resolver.Query(ContactsContract.CommonDataKinds.Email.ContentUri, null, "name_raw_contact_id = ?", new string[] { contact.Id }, null);
            while (emails.MoveToNext())
            {
                string email = emails.GetString(emails.GetColumnIndex("data1"));
                contact.Emails.Add(email);
            }
            emails.Close();

            // Addresses and websites are generic data rows, so they are filtered by MIME type as
            // well as by raw contact id. For addresses, only the data4 column is taken.
            string addressSelection = "name_raw_contact_id = ? AND mimetype = ?";
            string[] addressArgs = new string[] { contact.Id, "vnd.android.cursor.item/postal-address_v2" };
            ICursor addresses = resolver.Query(ContactsContract.Data.ContentUri, null, addressSelection, addressArgs, null);
            while (addresses.MoveToNext())
            {
                string address = addresses.GetString(addresses.GetColumnIndex("data4"));
                contact.Addresses.Add(address);
            }
            addresses.Close();

            string websiteSelection = "mimetype=? AND name_raw_contact_id=?";
            string[] websiteArgs = new string[] { "vnd.android.cursor.item/website", contact.Id };
            ICursor websites = resolver.Query(ContactsContract.Data.ContentUri, null, websiteSelection, websiteArgs, null);
            while (websites.MoveToNext())
            {
                string website = websites.GetString(websites.GetColumnIndex("data1"));
                contact.WebSites.Add(website);
            }
            websites.Close();

            return contact;
        }

        /// <summary>
        /// Shows a Yes/No dialog and returns the choice; dismissing it without pressing either
        /// button counts as No.
        /// </summary>
        protected async override Task<bool> AskUserIfHeWantsToUpdateTheExistingContact()
        {
            // result stays false unless the Yes handler runs.
            bool result = false;
            var optionSelectedItem = new ManualResetEventSlim(false);
            var builder = new AlertDialog.Builder(Forms.Context);
            ILocalizationService localization = CyvoVik.XForms.Data.Services.LocalizationService;
            builder.SetMessage(localization.Translate("QuestionContactExistsDoYouWantToUpdate"));
            builder.SetPositiveButton(localization.Translate("Yes"), (sender, args) =>
            {
                result = true;
                optionSelectedItem.Set();
            });
            builder.SetNegativeButton(localization.Translate("No"), (sender, args) =>
            {
                result = false;
                optionSelectedItem.Set();
            });
            optionSelectedItem.Reset();
            var dialog = builder.Show();
            dialog.CancelEvent += (sender, args) =>
            {
                result = false;
                optionSelectedItem.Set();
            };
            // The wait runs on a pool thread, which leaves the UI thread free to show the dialog
            // and run the handlers that set the event. Each handler writes result before calling
            // Set, so the read after the wait sees the chosen value.
            await Task.Run(() => optionSelectedItem.Wait());
            return result;
        }
    }
}
