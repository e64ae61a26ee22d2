/*
 * A password field block whose DataInputValue is stored on its own. Each set of IsPaswordEnabled
 * raises PasswordEnabledChanged with a null sender and the new value, even when the value is
 * unchanged.
 */
using System;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{

    public class PasswordInfo : InfoBlock, IPasswordDataInput, ISupportDataInput
    {
        bool isPasswordEnabled;

        public string DataInputCode { get; set; }

        public string DataInputValue { get; set; }

        public bool Editable { get; set; }

        public bool IsPaswordEnabled {
            get
            {
                return isPasswordEnabled;
            }
            set
            {
                isPasswordEnabled = value;
                if (PasswordEnabledChanged != null)
                {
                    PasswordEnabledChanged(null, value);
                }
            }
        }

        public event EventHandler<bool> PasswordEnabledChanged;
    }
}
