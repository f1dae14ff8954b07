/*
 * Shows one OpenStreetMapsSearchResult as a label beside three buttons and re-raises each button's
 * click as an event that carries the result. Setting SearchResult refreshes the label. The buttons
 * read the property at click time, so assigning a new result retargets them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// One row of the GPS place search: the place's name and position, and buttons to drop a pin
    /// there, go there or show its weather.
    /// </summary>
    public class GpsSearchResult : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
        private OpenStreetMapsSearchResult searchResult;

        public event EventHandler<GpsSearchResultEventArgs> PinClicked;
        public event EventHandler<GpsSearchResultEventArgs> GotoClicked;
        public event EventHandler<GpsSearchResultEventArgs> WeatherClicked;

        public OpenStreetMapsSearchResult SearchResult
        {
            get => searchResult;
            set { searchResult = value; label.Text = value == null ? string.Empty : $"{value.display_name}  ({value.position})"; }
        }

        public GpsSearchResult()
        {
            Controls.Add(label);
            // The label is added first so its Fill takes the space left by the right-docked
            // buttons, which end up Weather, Go to, Pin from left to right.
            AddButton("Weather", () => WeatherClicked);
            AddButton("Go to", () => GotoClicked);
            AddButton("Pin", () => PinClicked);
        }

        private void AddButton(string text, Func<EventHandler<GpsSearchResultEventArgs>> handler)
        {
            var button = new Button { Text = text, Dock = DockStyle.Right, Width = 60, FlatStyle = FlatStyle.Flat };
            // The handler is passed as a function so the event's subscribers are read when the
            // button is clicked; at construction the events have no subscribers yet.
            button.Click += (s, e) => handler()?.Invoke(this, new GpsSearchResultEventArgs { SearchResult = SearchResult });
            Controls.Add(button);
        }
    }
}
