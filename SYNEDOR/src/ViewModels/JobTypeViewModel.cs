/*
 * Node of the job tree that groups JobViewModel children. Only IsExpanded raises change
 * notifications, so a later change to Name does not refresh the view.
 */
using System.Collections.ObjectModel;

namespace SYNEDOR.ViewModels
{
    // Jobtyp im Baum der Jobs, Name "Typ: <Jobtyp>"
    public class JobTypeViewModel : ViewModelBase
    {
        private bool _isExpanded;

        public string Name { get; set; }
        public ObservableCollection<JobViewModel> Jobs { get; } = new ObservableCollection<JobViewModel>();

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Setzen(ref _isExpanded, value); }
        }
    }
}
