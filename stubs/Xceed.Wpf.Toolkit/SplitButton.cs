// Ersatz für Xceed.Wpf.Toolkit.SplitButton aus dem Extended WPF Toolkit, das NuGet hier nicht anbietet.
// Ein Button, dessen eigenes Click bleibt, wie es ist; ein kleiner Pfeil rechts öffnet DropDownContent in einem Popup
// und löst dabei Opened aus, ohne Click auszulösen.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class SplitButton : Button
    {
        public static readonly RoutedEvent OpenedEvent =
            EventManager.RegisterRoutedEvent("Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SplitButton));

        private readonly ContentControl _inhalt = new ContentControl();
        private readonly Popup _popup = new Popup();

        public SplitButton()
        {
            _popup.Child = _inhalt;
            _popup.PlacementTarget = this;
            _popup.Placement = PlacementMode.Bottom;
            _popup.StaysOpen = false;

            var pfeil = new Button { Content = "▾", Padding = new Thickness(2, 0, 2, 0) };
            pfeil.Click += Pfeil_Click;
            var panel = new DockPanel { LastChildFill = false };
            DockPanel.SetDock(pfeil, Dock.Right);
            panel.Children.Add(pfeil);
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Content = panel;
        }

        public object DropDownContent { get; set; }

        public event RoutedEventHandler Opened
        {
            add { AddHandler(OpenedEvent, value); }
            remove { RemoveHandler(OpenedEvent, value); }
        }

        private void Pfeil_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            _inhalt.Content = DropDownContent;
            _popup.IsOpen = true;
            RaiseEvent(new RoutedEventArgs(OpenedEvent, this));
        }
    }
}
