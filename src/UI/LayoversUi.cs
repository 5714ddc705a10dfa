/*
 * Modal dialog that sets a layover duration for each stop and a begin time. The list box and data
 * share one index per stop: selecting a stop loads its stored duration and checked state into the
 * layover picker, and edits in that picker are written back. Both pickers span one day from
 * Constants.BeginTime, so a picker value minus BeginTime is the duration. The programmaticChange
 * flag keeps updates made by code from being written back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace dip.UI
{
    public partial class LayoversUi : Form, ILayoversUi
    {
        /// <summary>
        /// One entry per stop, at the same index as in stopsListBox; isBinded records whether the
        /// layover picker was checked for that stop.
        /// </summary>
        private List<(bool isBinded, Layover layover)> data;
        private bool programmaticChange;

        public LayoversUi(IList<Stop> stops)
        {
            InitializeComponent();
            initTimePicker(layoverTimePicker);
            initTimePicker(beginTimePicker);
            data = stops.Select(stop => (false, new Layover(stop, new TimeSpan()))).ToList();
            foreach (var stop in stops)
            {
                stopsListBox.Items.Add(stop.Name);
            }
            // Selecting index 0 raises SelectedIndexChanged, which loads the first stop into the
            // picker. With no stops, the placeholder item has no data entry, so both controls are
            // disabled.
            if (data.Count != 0)
            {
                stopsListBox.SelectedIndex = 0;
                return;
            }
            stopsListBox.Enabled = false;
            stopsListBox.Items.Add("žádná zastávka na trase");
            layoverTimePicker.Enabled = false;
        }

        private void initTimePicker(DateTimePicker timePicker)
        {
            programmaticChange = true;
            var wasChecked = timePicker.Checked;
            timePicker.Checked = true;
            timePicker.MinDate = Constants.BeginTime;
            timePicker.MaxDate = Constants.BeginTime.AddDays(1);
            timePicker.Value = Constants.BeginTime;
            timePicker.Checked = wasChecked;
            programmaticChange = false;
        }
        public DateTime GetBeginTime()
        {
            return beginTimePicker.Value;
        }
        public List<Layover> GetLayovers()
        {
            // A stop whose checkbox is cleared is left out even if it holds a duration.
            return data.Where(layover => layover.isBinded).Select(layover => layover.layover).ToList();
        }

        public void Show()
        {
            ShowDialog();
        }

        private void layoverTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (!programmaticChange)
            {
                var index = stopsListBox.SelectedIndex;
                // Example: a picker value of BeginTime plus 2 minutes stores a 2-minute layover,
                // bound only while the checkbox is ticked.
                data[index] = (
                    layoverTimePicker.Checked,
                    new Layover(data[index].layover.Place, layoverTimePicker.Value.Subtract(Constants.BeginTime))
                );
            }
        }

        private void stopsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var index = stopsListBox.SelectedIndex;
            programmaticChange = true;
            // Checked is forced on while the stored duration is written, then set to the stored
            // flag.
            layoverTimePicker.Checked = true;
            layoverTimePicker.Value = Constants.BeginTime.Add(data[index].layover.Duration);
            layoverTimePicker.Checked = data[index].isBinded;
            programmaticChange = false;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
