/*
 * Runs whole simulations and a single computed frame on the example lines, then checks the
 * results. The checks cover one row per second, current balance between train and stations,
 * voltage bounds, the AC loss angle and blocking by the DC stations' diodes. simulateShortRun
 * builds the shared scenario. Example.ReadRows returns each row's time and complex values for the
 * other labels, so DC results are read through Real.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using Xunit;

namespace dip.Tests
{
    public class SimulationTests
    {
        /// <summary>
        /// "cas" becomes the row time, so values[0] is pozice, values[1] napeti and values[2]
        /// proud.
        /// </summary>
        private static readonly string[] trainLabels = { "cas", "pozice", "napeti", "proud", "ztraty", "vlastniSpotr", "prikon" };
        private static readonly string[] stationLabels = { "cas", "pozice", "napeti", "proud", "ztraty" };

        /// <summary>
        /// Plans a run of the recuperating engine with a coach from 0 m to 2000 m at 1:00 and
        /// simulates the day into a new folder.
        /// </summary>
        private static string simulateShortRun(MainForm form)
        {
            // Resource is dynamic, so assigning its properties to typed locals converts them at
            // runtime.
            List<TractionUnit> engines = form.Resource.Engines;
            List<Vehicle> wagons = form.Resource.Wagons;
            form.ComposeTrainset(new List<Vehicle> { engines[0], wagons[0] }, "osobni");
            Example.AnswerLayovers(TimeSpan.FromHours(1));
            // The cast is needed because an element read through the dynamic Trainsets stays
            // dynamic.
            form.PlanRun((Train)form.Resource.Trainsets[0], "vlak", 0, 0, 2000, 0);
            // A random folder under the temp path keeps each run's output files apart.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Example.Pump(form.SimulateAsync(folder));
            // The bar reads 100 only after the reports posted through Progress<int> have run.
            Assert.Equal(100, ((ProgressBar)form.Controls["simulationProgressBar"]).Value);
            return folder;
        }

        [Fact]
        public void DcSimulationWritesBalancedRows()
        {
            var folder = simulateShortRun(Example.Load(false));
            // Files are named after the train, "vlak", and after each station's position, here 0
            // and 10000 m.
            var train = Example.ReadRows(Path.Combine(folder, "vlak.csv"), trainLabels);
            var near = Example.ReadRows(Path.Combine(folder, "TNS_0.csv"), stationLabels);
            var far = Example.ReadRows(Path.Combine(folder, "TNS_10000.csv"), stationLabels);
            var line = Example.ReadRows(Path.Combine(folder, "trat.csv"), "cas", "ztraty");
            // The run from 0 to 2000 m takes between one and five minutes of simulated time.
            Assert.InRange(train.Length, 60, 300);
            Assert.Equal(train.Select(row => row.time), line.Select(row => row.time));
            // One row for each second of the run, in time order.
            Assert.Equal(Enumerable.Range(0, train.Length).Select(second => TimeSpan.FromSeconds(3600 + second)), train.Select(row => row.time));
            for (var i = 0; i < train.Length; i++)
            {
                double current = train[i].values[2].Real, nearCurrent = near[i].values[2].Real, farCurrent = far[i].values[2].Real;
                // The stations feed what the train draws, the 1 MΩ helpers aside.
                Assert.InRange(nearCurrent + farCurrent + current, 0, 0.05);
                // A current below -1 A means the train is drawing power. The nearer station at 0 m
                // then supplies more, and the train's voltage sits below both stations' voltages.
                if (current < -1)
                {
                    Assert.True(nearCurrent > farCurrent);
                    Assert.InRange(near[i].values[1].Real, 3000, 3400);
                    Assert.True(train[i].values[1].Real <= Math.Min(near[i].values[1].Real, far[i].values[1].Real));
                    Assert.True(line[i].values[0].Real > 0);
                }
            }
            // At some second the train draws more than 1000 A.
            Assert.True(train.Max(row => -row.values[2].Real) > 1000);
            // Braking at the end, the recuperating engine feeds only the helpers: the stations'
            // diodes block.
            Assert.Contains(train, row => row.values[2].Real > 0 && row.values[1].Real > 3400);
        }

        [Fact]
        public void AcSimulationWritesBalancedPhasors()
        {
            var folder = simulateShortRun(Example.Load(true));
            var train = Example.ReadRows(Path.Combine(folder, "vlak.csv"), trainLabels);
            var station = Example.ReadRows(Path.Combine(folder, "TNS_0.csv"), stationLabels);
            var line = Example.ReadRows(Path.Combine(folder, "trat.csv"), "cas", "ztraty");
            Assert.Equal(train.Select(row => row.time), station.Select(row => row.time));
            for (var i = 0; i < train.Length; i++)
            {
                // On AC the train and station current phasors cancel to within 0.1 A.
                Assert.True((train[i].values[2] + station[i].values[2]).Magnitude < 0.1);
                // Whenever the station delivers current, its voltage magnitude stays under 27500.
                Assert.True(station[i].values[2].Real < 1 || station[i].values[1].Magnitude < 27500);
                // The line's loss is Z·|I|², so its angle is the impedance's: reactance over
                // resistance, 0.43 / 0.19.
                if (train[i].values[0].Real > 0)
                {
                    Assert.Equal(0.43 / 0.19, line[i].values[0].Imaginary / line[i].values[0].Real, 2);
                }
            }
            Assert.True(train.Max(row => row.values[2].Magnitude) > 100);
        }

        [Fact]
        public void StationDiodeBlocksWhileRecuperatingBrakeFeedsConsumingTrain()
        {
            var resource = (MainResource<double>)Example.Load(false).Resource;
            var line = resource.LineSection;
            // The recuperating engine brakes at 5000 m at 80 km/h while moving in the rising
            // direction.
            var braking = new DriftingTrainFrame(new Train(new List<Vehicle> { resource.Engines[0], resource.Wagons[0] }, "brzdi"),
                line, new SpeedPoint(5000, 80 / 3.6f), TrackDirection.rising).GetBraking();
            // The resistive engine drifts at 7000 m at 60 km/h, moving in the falling direction,
            // and draws power.
            var drifting = new DriftingTrainFrame(new Train(new List<Vehicle> { resource.Engines[1], resource.Wagons[0] }, "odebira"),
                line, new SpeedPoint(7000, 60 / 3.6f), TrackDirection.falling);
            var trains = new List<IElectricTrainFrame<double>>
            {
                new ElectricTrainFrame<double>(braking, line.Config, "brzdi"),
                new ElectricTrainFrame<double>(drifting, line.Config, "odebira")
            };
            Example.Pump(new ElectrifiedLineSectionFrame<double>(line, trains).ComputeAsync());

            var feeding = trains[0].VoltageCurrent;
            var consuming = trains[1].VoltageCurrent;
            Assert.True(consuming.Current < -1);
            // The braking train supplies the whole current that the other train draws, to one
            // decimal place.
            Assert.Equal(-consuming.Current, feeding.Current, 1);
            // Feeding raises the braking train's voltage above 3400 V, which is beyond what the
            // stations supplied in the DC run.
            Assert.InRange(feeding.Voltage, 3400, 3900);
            // Every station's current stays within ±1 µA.
            Assert.All(line.StationaryDevices, station => Assert.InRange(station.VoltageCurrent.Current, -1e-6, 1e-6));
        }

        [Fact]
        public void ElectrodynamicBrakeTakesItsForceTimesSpeed()
        {
            // Index 1 is the non-recuperating engine "Odporova". The voltages are given directly:
            // 3000 V nominal, no frequency, 3900 V maximum and 2000 V minimum.
            var engine = TractionVehicleConfig.ParseFromFile(Example.File("hnaci_vozidla.csv"), 3000, null, 3900, 2000)[1];
            // At 10 m/s adhesion, not the motor, limits the brake, so it takes the engine's whole
            // braking force; without recuperation all of its power is lost.
            var summary = engine.ToBraking<double>(10, 1, "BR").GetSummaryCreator()(3000);
            // The loss divided by force times 10 m/s comes to 1 within three decimals.
            Assert.Equal(1, summary.TotalLoss / (engine.GetMaxBrakingForce(10) * 10), 3);
        }

        [Fact]
        public void SimulateRejectsPlanWithoutTrains()
        {
            var form = Example.Load(false);
            // With no run planned, starting the simulation throws InvalidOperationException.
            // Example.Pump waits for the assertion to finish.
            Example.Pump(Assert.ThrowsAsync<InvalidOperationException>(() => form.SimulateAsync(Path.GetTempPath())));
        }
    }
}
