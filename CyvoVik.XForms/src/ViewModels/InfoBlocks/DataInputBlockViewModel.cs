/*
 * Declares a data input contract with a read-only code, a settable value and an editable flag,
 * extended by a password variant whose event carries a bool argument.
 */
using System;

using CyvoVik.XForms.Data.Interfaces.Common;

namespace CyvoVik.XForms.ViewModels.InfoBlocks {
    public interface IPasswordDataInput : ISupportDataInput {
        bool IsPaswordEnabled { get; set; }
        event EventHandler<bool> PasswordEnabledChanged;
    }

    public interface ISupportDataInput {
        string DataInputCode { get; }
        string DataInputValue { get; set; }
        bool Editable { get; set; }
    }
}
