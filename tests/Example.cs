using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dip.Tests
{
    /// <summary>
    /// The README's example in data/, loaded through MainForm as a user would, and the answers to
    /// the dialogs that the jobs open.
    /// </summary>
    internal static class Example
    {
        public static string File(string name) => Path.Combine(AppContext.BaseDirectory, "../../../../data", name);

        /// <summary>
        /// The DC or AC line with the engines Rekuperujici and Odporova and the wagons Osobni and
        /// Nakladni.
        /// </summary>
        public static MainForm Load(bool ac)
        {
            var form = new MainForm();
            form.LoadLine(File("trat.csv"), File(ac ? "elektrizace_ac.csv" : "elektrizace_dc.csv"), File(ac ? "tns_ac.csv" : "tns_dc.csv"));
            form.LoadStock(File("hnaci_vozidla.csv"), File("vozy.csv"));
            return form;
        }

        /// <summary>
        /// Answers the next "pobyty" dialog: the start time and, when given, a layover at a stop.
        /// </summary>
        public static void AnswerLayovers(TimeSpan beginTime, int stopIndex = -1, int layoverSeconds = 0)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Name == "LayoversUi");
                if (dialog == null)
                {
                    return;
                }
                timer.Stop();
                ((DateTimePicker)dialog.Controls["beginTimePicker"]).Value = Constants.BeginTime + beginTime;
                if (stopIndex >= 0)
                {
                    ((ListBox)dialog.Controls["stopsListBox"]).SelectedIndex = stopIndex;
                    var layover = (DateTimePicker)dialog.Controls["layoverTimePicker"];
                    layover.Checked = true;
                    layover.Value = Constants.BeginTime.AddSeconds(layoverSeconds);
                }
                ((Button)dialog.Controls["okButton"]).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Waits for a task while the window's messages, such as progress reports, are handled.
        /// </summary>
        public static void Pump(Task task)
        {
            while (!task.IsCompleted)
            {
                Application.DoEvents();
            }
            Application.DoEvents();
            task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// The rows of an output file below its header, by time; a complex value "(re, im)" is one
        /// cell.
        /// </summary>
        public static (TimeSpan time, Complex[] values)[] ReadRows(string file, params string[] header)
        {
            var lines = System.IO.File.ReadAllLines(file);
            Assert.Equal(string.Join(",", header), lines[0]);
            return lines.Skip(1).Select(line => line.Split(new[] { ',' }, 2)).Select(cells => (TimeSpan.Parse(cells[0]),
                Regex.Matches(cells[1], @"\(([^,]*), ([^)]*)\)|[^,]+").Cast<Match>().Select(cell => cell.Groups[1].Success
                    ? new Complex(parse(cell.Groups[1].Value), parse(cell.Groups[2].Value))
                    : parse(cell.Value)).ToArray())).ToArray();
        }

        private static double parse(string text) => double.Parse(text, CultureInfo.InvariantCulture);
    }
}
