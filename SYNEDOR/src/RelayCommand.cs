/*
 * Wraps a pair of delegates as a WPF ICommand. Execute and CanExecute hand the command parameter
 * straight to them. CanExecuteChanged subscribers are attached to CommandManager.RequerySuggested,
 * so WPF re-asks CanExecute on its own requery triggers rather than this command raising the event
 * itself.
 */
using System;
using System.Windows.Input;

namespace SYNEDOR
{
    // Befehl aus einem Paar von Handlern (Ausführen, Ausführbar) mit dem CommandParameter als Argument
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _ausfuehren;
        private readonly Predicate<object> _ausfuehrbar;

        public RelayCommand(Action<object> ausfuehren, Predicate<object> ausfuehrbar)
        {
            _ausfuehren = ausfuehren;
            _ausfuehrbar = ausfuehrbar;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _ausfuehrbar(parameter);
        }

        public void Execute(object parameter)
        {
            _ausfuehren(parameter);
        }
    }
}
