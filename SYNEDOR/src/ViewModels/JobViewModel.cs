/*
 * Job node in the job tree that holds its rules. Name, IsSelected and IsExpanded raise change
 * notifications through ViewModelBase. Id is a plain property. The Rules collection is created
 * once and reports its own additions and removals to bindings.
 */
using System.Collections.ObjectModel;

namespace SYNEDOR.ViewModels
{
    // Job im Baum der Jobs, Name "Job: <Name>", mit den zugeordneten Regeln
    public class JobViewModel : ViewModelBase
    {
        private string _name;
        private bool _isSelected;
        private bool _isExpanded;

        public string Id { get; set; }
        public ObservableCollection<RuleViewModel> Rules { get; } = new ObservableCollection<RuleViewModel>();

        public string Name
        {
            get { return _name; }
            set { Setzen(ref _name, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Setzen(ref _isSelected, value); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Setzen(ref _isExpanded, value); }
        }
    }
}
