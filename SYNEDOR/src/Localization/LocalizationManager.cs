/*
 * Switches the UI language by moving the matching merged resource dictionary to the end of the
 * application's list, falling back to the de-DE dictionary when the requested culture has none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SYNEDOR.Localization
{
    public static class LocalizationManager
    {
        public static void SetLanguage(string culture)
        {
            var dicts = App.Current.Resources.MergedDictionaries.ToList();

            string requestedCulture = $@"/Localization/Resources.{culture}.xaml";
            // For culture "en-US" the path sought is "/Localization/Resources.en-US.xaml".
            var resourceDictionary = dicts.FirstOrDefault(d => d.Source.LocalPath == requestedCulture);
            if (resourceDictionary == null)
            {
                requestedCulture = @"/Localization/Resources.de-DE.xaml";
                resourceDictionary = dicts.FirstOrDefault(d => d.Source.LocalPath == requestedCulture);
            }

            if (resourceDictionary != null)
            {
                // Removing then re-adding puts the dictionary last, so its keys win WPF resource
                // lookup; when no dictionary matches, nothing changes.
                App.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                App.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }
    }
}
