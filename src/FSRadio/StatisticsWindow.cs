using System;
using System.Linq;
using System.Windows.Forms;

namespace FSRadio
{
    /// <summary>
    /// Totals over this user's flight history from the server: flights, hours flown and distance,
    /// overall and per aircraft.
    /// </summary>
    public class StatisticsWindow : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public StatisticsWindow()
        {
            Text = "Statistics";
            StartPosition = FormStartPosition.Manual;
            list.Columns.Add("Aircraft", 250);
            list.Columns.Add("Flights", 70);
            list.Columns.Add("Hours", 70);
            list.Columns.Add("Distance (nm)", 100);
            Controls.Add(list);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var history = FSRadioMain.Instance.RestController.GetHistory(true);
            if (history == null) return;
            list.Items.Add(Row("All aircraft", history));
            foreach (var group in history.GroupBy(h => h.Aircraft?.FriendlyName ?? h.Aircraft?.AtcModel ?? "Unknown").OrderBy(g => g.Key))
            {
                list.Items.Add(Row(group.Key, group));
            }
        }

        private static ListViewItem Row(string name, System.Collections.Generic.IEnumerable<History> flights)
        {
            double hours = flights.Where(h => h.EndTime > h.StartTime).Sum(h => (h.EndTime - h.StartTime).TotalHours);
            return new ListViewItem(new[] { name, flights.Count().ToString(), hours.ToString("0.0"), flights.Sum(h => h.DistanceTravelled).ToString("0") });
        }
    }
}
