using System.Windows;

namespace SYNEDOR
{
    /// <summary>
    /// Nicht modales Hinweisfenster "Bitte warten …", solange eine längere Arbeit läuft (Show() / Close() durch den Aufrufer)
    /// </summary>
    public partial class WaitWindow
    {
        /// <summary>
        /// Owner keeps this window above its owner and minimises it together with the owner.
        /// </summary>
        public WaitWindow(Window owner)
        {
            InitializeComponent();
            Owner = owner;
        }
    }
}
