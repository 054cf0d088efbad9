/*
 * Base for the tree and list view models. Setzen stores the value and raises PropertyChanged,
 * named by the calling property through CallerMemberName, even when the value has not changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SYNEDOR.ViewModels
{
    // Meldet der Ansicht geänderte Eigenschaften (IsSelected, IsExpanded, Name)
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Setzen<T>(ref T feld, T wert, [CallerMemberName] string eigenschaft = null)
        {
            feld = wert;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(eigenschaft));
        }
    }
}
