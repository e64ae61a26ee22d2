/*
 * Adds a contact to the device address book through abstract platform hooks. A subclass looks up
 * an existing entry of its own contact type, creates a new one, or updates the existing one after
 * asking the user. PutContactInAddressBook runs these hooks in that order, and GetValuesToAdd
 * gives subclasses the list entries an update should add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Platform;
using Xamarin.Forms;

namespace CyvoVik.XForms.Data.Platform
{
    public abstract class ContactServiceBase<TContactType> : IContactService
    {
        protected abstract Task LaunchCreate(Interfaces.Platform.Contact info);

        protected abstract Task LaunchUpdate(TContactType addressBookContact, Interfaces.Platform.Contact updatedContact);

        protected abstract Task<TContactType> TryToRecoverExistingContact(Interfaces.Platform.Contact contact);

        protected abstract Task<bool> AskUserIfHeWantsToUpdateTheExistingContact();

        public async Task PutContactInAddressBook(Interfaces.Platform.Contact lastContactInfo)
        {
            var addressBookContact = await TryToRecoverExistingContact(lastContactInfo);

            // A null lookup means no match, so the contact is created without asking; if the user
            // declines the update, nothing changes.
            if (addressBookContact == null)
                await LaunchCreate(lastContactInfo);
            else 
                if (await AskUserIfHeWantsToUpdateTheExistingContact())
                    await LaunchUpdate(addressBookContact, lastContactInfo);

        }

        #region Métodos auxiliares

        protected static bool IsValidContactField(string field)
        {
            return !String.IsNullOrEmpty(field);
        }

        protected static IList<TReturnType> GetValuesToAdd<TReturnType>(Interfaces.Platform.Contact sourceContact,
            Interfaces.Platform.Contact updatingContantWith,
            Func<Interfaces.Platform.Contact, IList<TReturnType>> getProperty)
        {
            var sourceEntries = getProperty(sourceContact); 

            // Es un nuevo contacto?
            if (updatingContantWith == null)
            {
                // With no contact to compare against, every source entry is returned.
                return sourceEntries;
            }

            var updatingEntries = getProperty(updatingContantWith);

            // Cogemos los valores del updating que no existen en el source
            var notExistingData = updatingEntries.Except(sourceEntries);

            // Except keeps updating entries absent from the source and also drops duplicates:
            // updating [a, b, b] against source [a] gives [b].
            return notExistingData.ToList();
        }

        #endregion
    }

}
