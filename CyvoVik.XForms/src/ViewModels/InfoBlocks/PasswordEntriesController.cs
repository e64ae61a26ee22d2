/*
 * A block that holds a group's password inputs and switches their IsPaswordEnabled flag together;
 * the builder inserts it after the last password field.
 */
using System;
using System.Collections.Generic;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{

    public class PasswordEntriesController : InfoBlock
    {
        IList<IPasswordDataInput> passwordInputs = new List<IPasswordDataInput>();

        /// <summary>
        /// Duplicates are allowed and Unbind removes one occurrence; a null input throws
        /// ArgumentNullException.
        /// </summary>
        public void Bind(IPasswordDataInput input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("Password input cannot be null.");
            }
            passwordInputs.Add(input);
        }

        public void Unbind(IPasswordDataInput input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("Password input cannot be null.");
            }
            passwordInputs.Remove(input);
        }

        public void ChangePasswordVisibilityTo(bool visibility)
        {
            foreach (var input in passwordInputs)
            {
                input.IsPaswordEnabled = visibility;
            }
        }
    }
}
