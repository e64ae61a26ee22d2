/*
 * An info block carrying an action type string and the DataInputController that collects the
 * values the action sends.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using System;
using CyvoVik.XForms.ViewModels.Company;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class ActionBlock : InfoBlock
    {
        public string Type { get; set; }

        public DataInputController Controller { get; set; }

        public ActionBlock() { }
    }
}
