/*
 * Loads a line and its rolling stock, composes trainsets, plans runs and simulates them. LoadLine
 * reads the electrification file's frequency to choose a DC model over double or an AC model over
 * Complex, stores it in Resource and empties all three lists. LoadStock, PlanRun and SimulateAsync
 * pass Resource to a private generic method, and ComposeTrainset adds to its Trainsets through
 * dynamic binding, so every step follows the type of the loaded line. The steps depend on each
 * other in order: stock reads the line's config, a run needs a composed trainset, and a simulation
 * takes every run planned so far. The click handlers only collect file paths or control values and
 * forward them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace dip
{
    /// <summary>
    /// Main window: loads the line and the rolling stock, composes trainsets, plans the runs and
    /// simulates the day. Any error ends in the "Chyba" message box of Program.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// MainResource&lt;double&gt; for a DC line, MainResource&lt;Complex&gt; for an AC one;
        /// its generic methods below are called through dynamic dispatch, which picks T.
        /// </summary>
        internal dynamic Resource { get; private set; }

        public MainForm()
        {
            InitializeComponent();
        }

        internal void LoadLine(string trackFile, string electroFile, string stationsFile)
        {
            // The electrification file is opened twice: here only for its frequency, and then in
            // full by ElectroConfig.ParseFromFile.
            string frequency;
            using (var reader = new CsvFileReader(electroFile))
            {
                frequency = reader.GetFirstValueUnderLabel("frekvence");
            }
            // Only a frequency that parses to exactly 0 selects DC. Any other value selects AC,
            // such as the 50 that the AC example gives. Text that double.Parse cannot read throws
            // before anything is replaced.
            if (double.Parse(frequency) == 0)
            {
                var config = ElectroConfig<double>.ParseFromFile(electroFile);
                // The stations file is parsed against the config, so it must carry the columns of
                // the chosen current type. An AC stations file given to a DC line throws
                // IOException.
                Resource = makeResource(trackFile, config, DCSubStationConfig.ParseFromFile(stationsFile, config));
            }
            else
            {
                var config = ElectroConfig<Complex>.ParseFromFile(electroFile);
                Resource = makeResource(trackFile, config, ACSubStationConfig.ParseFromFile(stationsFile, config));
            }
            // These run only once a new Resource is assigned. A parse that throws leaves the old
            // Resource and its lists as they were. After a successful load, no list shows items
            // that belong to the replaced resource.
            vehiclesListView.Items.Clear();
            trainsetsListBox.Items.Clear();
            managersListBox.Items.Clear();
        }

        /// <summary>
        /// Starts with empty Trainsets and TrainManagers lists, which ComposeTrainset and planRun
        /// append to.
        /// </summary>
        private static MainResource<T> makeResource<T>(string trackFile, ElectroConfig<T> config, IEnumerable<IStationaryDevice<T>> stations)
            where T : struct, IEquatable<T>, IFormattable
        {
            var line = new ElectrifiedLineSection<T>(new LineSection(trackFile), config, stations.ToList());
            return new MainResource<T>(line)
            {
                Trainsets = new List<Train>(),
                TrainManagers = new List<IElectricTrainManager<T>>()
            };
        }

        /// <summary>
        /// Resource is dynamic, so the runtime picks loadStock&lt;double&gt; or
        /// loadStock&lt;Complex&gt; from the resource's actual type.
        /// </summary>
        internal void LoadStock(string enginesFile, string wagonsFile) => loadStock(Resource, enginesFile, wagonsFile);

        private void loadStock<T>(MainResource<T> resource, string enginesFile, string wagonsFile)
            where T : struct, IEquatable<T>, IFormattable
        {
            var config = resource.LineSection.Config;
            // Engines take the loaded line's nominal, maximum and minimum voltage and its
            // frequency. Loading a new line starts a fresh resource, so the stock has to be loaded
            // again.
            resource.Engines = TractionVehicleConfig.ParseFromFile(enginesFile, config.NominalVoltage, config.Frequency, config.MaxVoltage, config.MinVoltage);
            resource.Wagons = VehicleConfig.ParseFromFile(wagonsFile, config.NominalVoltage);
            vehiclesListView.Items.Clear();
            // Engines come first and wagons after them, each in file order. Wrapping each vehicle
            // in a VehicleViewItem lets composeButton_Click recover the Vehicle from a selection.
            vehiclesListView.Items.AddRange(resource.Engines.Concat(resource.Wagons).Select(vehicle => new VehicleViewItem(vehicle)).ToArray());
        }

        internal void ComposeTrainset(IList<Vehicle> vehicles, string name)
        {
            // The same Train instance goes into Resource.Trainsets and into the list box, so
            // planButton_Click's SelectedItem is the resource's own object.
            var train = new Train(vehicles, name);
            Resource.Trainsets.Add(train);
            trainsetsListBox.Items.Add(train);
        }

        /// <summary>
        /// Positions in m, speeds in km/h as the files give them.
        /// </summary>
        internal void PlanRun(Train train, string name, float beginPosition, float beginSpeed, float endPosition, float endSpeed)
            => planRun(Resource, train, name, new SpeedPoint(beginPosition, beginSpeed / 3.6f), new SpeedPoint(endPosition, endSpeed / 3.6f));

        /// <summary>
        /// Speeds arrive in m/s: PlanRun divides km/h by 3.6, so 72 km/h becomes 20 m/s.
        /// </summary>
        private void planRun<T>(MainResource<T> resource, Train train, string name, ISpeedPoint beginPoint, ISpeedPoint endPoint)
            where T : struct, IEquatable<T>, IFormattable
        {
            var line = resource.LineSection;
            var manager = new ElectricTrainManager<T>(name, line) { Train = train, BeginPoint = beginPoint, EndPoint = endPoint };
            // GetDirectionChecked derives the direction from the two points. The tests show that
            // equal positions throw ArgumentException and an end beyond the line throws
            // InvalidOperationException.
            var beginFrame = new DriftingTrainFrame(train, line, beginPoint, line.GetDirectionChecked(beginPoint, endPoint));
            manager.Timetable = new Timetable(beginFrame, endPoint);
            // The manager is stored only after its frame and timetable are built, so a plan that
            // throws adds nothing to either list.
            resource.TrainManagers.Add(manager);
            managersListBox.Items.Add(manager);
        }

        internal Task SimulateAsync(string outputFolder) => simulateAsync(Resource, outputFolder);

        private Task simulateAsync<T>(MainResource<T> resource, string outputFolder)
            where T : struct, IEquatable<T>, IFormattable
        {
            // Each call builds a new simulator over every manager planned so far.
            resource.Simulator = new ElectrifiedLineSectionSimulator<T>(resource.TrainManagers, outputFolder);
            // Progress<int> captures the UI synchronization context when it is constructed here,
            // so each report sets the bar on the UI thread.
            return resource.Simulator.SimulateAsync(new Progress<int>(percent => simulationProgressBar.Value = percent));
        }

        private void loadLineButton_Click(object sender, EventArgs e)
        {
            var files = pickFiles("Soubor trati", "Soubor elektrizace", "Soubor napájecích stanic");
            if (files != null)
            {
                // The paths come back in the order of the titles, matching LoadLine's parameters.
                // A cancel at any dialog loads nothing.
                LoadLine(files[0], files[1], files[2]);
            }
        }

        private void loadStockButton_Click(object sender, EventArgs e)
        {
            var files = pickFiles("Soubor hnacích vozidel", "Soubor vozů");
            if (files != null)
            {
                LoadStock(files[0], files[1]);
            }
        }

        private void composeButton_Click(object sender, EventArgs e)
        {
            // The cast holds because loadStock fills the view only with VehicleViewItem objects.
            var vehicles = vehiclesListView.SelectedItems.Cast<VehicleViewItem>().Select(item => item.Vehicle).ToList();
            ComposeTrainset(vehicles, trainsetNameTextBox.Text);
        }

        private void planButton_Click(object sender, EventArgs e)
        {
            // The NumericUpDown decimals are cast to float. The designer caps positions at 1000000
            // and speeds at 400.
            PlanRun((Train)trainsetsListBox.SelectedItem, trainNameTextBox.Text,
                (float)beginPositionUpDown.Value, (float)beginSpeedUpDown.Value,
                (float)endPositionUpDown.Value, (float)endSpeedUpDown.Value);
        }

        private async void simulateButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { Description = "Složka pro výsledky" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The button stays disabled for the whole run, so a second simulation cannot start
                // on the same resource. The finally block enables it again even after an
                // exception.
                simulateButton.Enabled = false;
                try
                {
                    await SimulateAsync(dialog.SelectedPath);
                }
                catch (Exception exception)
                {
                    // Mono drops an exception that leaves an async void handler, so it is handed to
                    // Program's handler here.
                    Application.OnThreadException(exception);
                }
                finally
                {
                    simulateButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Asks for one file per title; null when the user cancels.
        /// </summary>
        private static string[] pickFiles(params string[] titles)
        {
            // Paths collect in title order. The first cancel returns null, so a caller gets either
            // every file or none.
            var files = new List<string>();
            foreach (var title in titles)
            {
                using (var dialog = new OpenFileDialog { Title = title, Filter = "CSV (*.csv)|*.csv|všechny soubory|*.*" })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return null;
                    }
                    files.Add(dialog.FileName);
                }
            }
            return files.ToArray();
        }
    }
}
