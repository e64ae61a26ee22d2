/*
 * Gathers values from a set of input elements for an action. Elements are added with Bind and
 * removed with Unbind. GetData turns each editable element into an ActionParam pairing its code
 * with its value, in binding order.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using System;
using System.Collections.Generic;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class DataInputController
    {
        IList<ISupportDataInput> controlledElements = new List<ISupportDataInput>();

        public void Bind(ISupportDataInput element)
        {
            // Nulls are rejected here, so GetData never dereferences a null element.
            if (element == null)
                throw new ArgumentNullException("Controlled element cannot be null");

            controlledElements.Add(element);
        }

        public void Unbind(ISupportDataInput element)
        {
            if (element == null)
                throw new ArgumentNullException("Controlled element cannot be null");

            controlledElements.Remove(element);
        }

        public IList<ActionParam> GetData()
        {
            List<ActionParam> paramsList = new List<ActionParam>();

            foreach (ISupportDataInput element in controlledElements)
            {
                // Non-editable elements are skipped, so read-only fields never reach the parameter
                // list.
                if(element.Editable)
                    paramsList.Add(new ActionParam{ CODE = element.DataInputCode, VALOR = element.DataInputValue});
            }
            return paramsList;
        }
    }
}
