using System.Windows.Forms;

namespace MelsaTor
{
    /// <summary>
    /// A non-modal readout of Timing's timers: each timer's name and accumulated time, as they
    /// stood when the window opened.
    /// </summary>
    public class TimersWindow : Form
    {
        public ListView list = new ListView();

        public TimersWindow()
        {
            Text = "Timers";
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.Columns.Add("Timer", 200);
            list.Columns.Add("Time (ms)", 100);
            foreach (var timer in Timing.timers)
                list.Items.Add(new ListViewItem(new[] { timer.Key, timer.Value.Elapsed.TotalMilliseconds.ToString("0.###") }));
            Controls.Add(list);
        }
    }
}
