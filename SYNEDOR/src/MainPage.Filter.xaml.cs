/*
 * Handles edits to the rule filter box: re-asserts selection of the first selected job, then
 * colours the rule list red while filter text is present and black when empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Media;
using SYNEDOR.ViewModels;
using System.Linq;
using System.Windows.Threading;
namespace SYNEDOR
{
    /// <summary>
    /// Interaktionslogik für MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        #region Allgemeine Funktionen
        //Regelnamen filtern
        private void text_changed_filter_rules(object sender, TextChangedEventArgs e)
        {
            try
            {
                JobViewModel selectedJob;
                // Takes the first selected job across all job types' Jobs; the result is null when
                // none is selected, which skips the toggle.
                selectedJob = (from d in ((MainPageViewModel)DataContext).JobTypes.SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
                       where d.job.IsSelected
                       select d.job).FirstOrDefault();
                if (selectedJob!=null)
                {
                    // Clearing then setting IsSelected leaves the job selected, so only the
                    // setter's effects on each change matter.
                    selectedJob.IsSelected = false;
                    selectedJob.IsSelected = true;
                }
            

                if (tb_jobs_rules_filter.Text == "")
                {
                    lb_jobs_rules.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    lb_jobs_rules.Foreground = new SolidColorBrush(Colors.IndianRed);
                }
            }
            catch { }
           
            
            

        }
        #endregion
    }

}
