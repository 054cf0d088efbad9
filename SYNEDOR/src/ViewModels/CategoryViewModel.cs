/*
 * Selectable category entry; only IsSelected notifies the view, so a later change to Name does not
 * refresh it.
 */
namespace SYNEDOR.ViewModels
{
    public class CategoryViewModel : ViewModelBase
    {
        private bool _isSelected;

        public string Name { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Setzen(ref _isSelected, value); }
        }
    }
}
