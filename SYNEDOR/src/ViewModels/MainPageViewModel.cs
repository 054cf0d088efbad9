/*
 * Holds the three collections the main page shows. They are getter-only and created once, so they
 * are never replaced and the class needs no change notification of its own.
 */
using System.Collections.ObjectModel;

namespace SYNEDOR.ViewModels
{
    public class MainPageViewModel
    {
        public ObservableCollection<JobTypeViewModel> JobTypes { get; } = new ObservableCollection<JobTypeViewModel>();
        public ObservableCollection<CategoryViewModel> Categories { get; } = new ObservableCollection<CategoryViewModel>();
        public ObservableCollection<RuleViewModel> UnassignedRules { get; } = new ObservableCollection<RuleViewModel>();
    }
}
