namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Titled info group.
    /// </summary>
    public class TitledInfoGroup : InfoGroup
    {
        public string GroupText { get; set; }

        /// <summary>
        /// Help text attached to the group, taken from the group's Ayuda.
        /// </summary>
        public string Help { get; set; }
    }
}
