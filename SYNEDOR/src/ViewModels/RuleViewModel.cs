using System.Windows.Media;

namespace SYNEDOR.ViewModels
{
    // Regel unter einem Job (ParentJob = Job-Id) oder in der Liste der nicht zugeordneten Regeln
    public class RuleViewModel : ViewModelBase
    {
        private bool _isSelected;

        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Empty or null for an unassigned rule is not checked here.
        /// </summary>
        public string ParentJob { get; set; }
        /// <summary>
        /// Set before display; a later change is not reported to the view.
        /// </summary>
        public Brush UnassignedRuleColor { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Setzen(ref _isSelected, value); }
        }
    }
}
