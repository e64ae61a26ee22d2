namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    using System.Threading.Tasks;

    /// <summary>
    /// Interface to manage the contact API
    /// </summary>
    public interface IContactService
    {
        /// <summary>
        /// Adds a contact to the device's address book
        /// </summary>
        /// <param name="info"></param>
        Task PutContactInAddressBook(Contact info);
    }
}
