/*
 * Base for view-model groups, holding child elements and a nesting Level. Assigning a whole list
 * to InfoElements pushes levels down to every nested group in it; adding items later does not.
 */
using System.Collections.Generic;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Info group.
    /// </summary>
    public abstract class InfoGroup : IInfoElement
    {
        /// <summary>
        /// This assignment runs the setter with Level 0 and an empty list, so no levels change.
        /// </summary>
        public InfoGroup()
        {
            InfoElements = new List<IInfoElement>();
        }

        public int Level { get; set; }
        public bool IgnoreShadow { get; set; }

        private List<IInfoElement> elements;
        public List<IInfoElement> InfoElements
        {
            get
            {
                return elements;
            }
            set
            {
                if (value != null)
                {
                    var currentLevel = Level;
                    SetInnerLevel(value, currentLevel);
                }
                elements = value;
            }
        }

        /// <summary>
        /// Each nested group gets its parent's level plus one, recursively; non-group elements are
        /// skipped. A group at Level 2 given a list holding G, which holds H, sets G to 3 and H to
        /// 4.
        /// </summary>
        static void SetInnerLevel(List<IInfoElement> value, int currentLevel)
        {
            currentLevel = currentLevel + 1;
            foreach (var inner in value)
            {
                if (inner is InfoGroup)
                {
                    var innerGroup = (InfoGroup)inner;
                    innerGroup.Level = currentLevel;

                    SetInnerLevel(innerGroup.InfoElements, currentLevel);
                }
            }
        }
    }
}
