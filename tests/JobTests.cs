/*
 * Runs the program and MainForm against the example files. runProgram starts the real entry point,
 * whose message loop blocks until the main window closes, while WinForms timers pass the open
 * forms to test actions every 100 ms. The other tests build forms through Example.Load and check
 * the loaded line, the stock, the composed trainsets and the planned runs, including how bad input
 * is rejected.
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
    public class JobTests
    {
        /// <summary>
        /// Runs Program.Main while timers act on its windows, one timer for each action; each tick
        /// gets the open windows.
        /// </summary>
        private static void runProgram(params Action<List<Form>>[] actions)
        {
            // The timers must start before the entry point is invoked, because Invoke blocks until
            // Program.Main returns. Their ticks arrive on that message loop.
            var timers = actions.Select(action =>
            {
                var timer = new Timer { Interval = 100 };
                // Each tick takes a snapshot list of OpenForms, so an action can close forms
                // without changing the collection it is looking at.
                timer.Tick += (sender, e) => action(Application.OpenForms.Cast<Form>().ToList());
                timer.Start();
                return timer;
            }).ToList();
            // The empty argument array matches an entry point that takes no parameters.
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[0]);
            // Stopping the timers keeps them from firing into a later test's message loop.
            timers.ForEach(timer => timer.Stop());
        }

        [Fact]
        public void ProgramOpensMainWindow()
        {
            MainForm shown = null;
            runProgram(forms =>
            {
                // The first tick closes the window, which ends Program.Main's loop and returns
                // control to runProgram.
                shown = forms.OfType<MainForm>().Single(form => form.Visible);
                shown.Close();
            });
            Assert.NotNull(shown);
            // Closing the non-modal main form also disposed it.
            Assert.True(shown.IsDisposed);
        }

        [Fact]
        public void BadInputEndsInChybaBoxAndWindowStaysUsable()
        {
            Exception error = null;
            var boxes = 0;
            MainForm main = null;
            runProgram(forms =>
            {
                main = forms.OfType<MainForm>().Single(form => form.Visible);
                // The first action runs in three phases over its ticks. It first provokes and
                // reports the error. It then does nothing until the second action has closed a
                // box. Finally it loads a valid line and closes the window.
                if (error == null)
                {
                    // A track file without the track's columns, reported as a click handler's
                    // exception is.
                    error = Record.Exception(() => main.LoadLine(Example.File("tns_dc.csv"), Example.File("elektrizace_dc.csv"), Example.File("tns_dc.csv")));
                    Application.OnThreadException(error);
                }
                else if (boxes > 0)
                {
                    main.LoadLine(Example.File("trat.csv"), Example.File("elektrizace_dc.csv"), Example.File("tns_dc.csv"));
                    main.Close();
                }
            }, forms =>
            {
                // Timers keep ticking while the error window is shown, so this action finds it by
                // its title and closes it.
                foreach (var box in forms.Where(form => form.Text == "Chyba"))
                {
                    boxes++;
                    box.Close();
                }
            });
            Assert.IsType<IOException>(error);
            Assert.True(boxes > 0);
            // The valid load after the error produced a DC resource, so the window still worked.
            Assert.IsType<MainResource<double>>(main.Resource);
        }

        [Fact]
        public void LoadLineMakesDcOrAcLineByFrequency()
        {
            // Example.Load(false) loads the DC example's line and stock.
            var dc = (MainResource<double>)Example.Load(false).Resource;
            Assert.Equal(new[] { "Alfa", "Beta", "Gama" }, dc.LineSection.Stops.Select(stop => stop.Name));
            Assert.Equal(new[] { 0f, 10000f }, dc.LineSection.StationaryDevices.Cast<DCSubStation>().Select(station => station.Position));
            Assert.Null(dc.LineSection.Config.Frequency);
            Assert.Equal(0.04 / 1000, dc.LineSection.Config.SpecificLongitudinalImpedance, 12);
            // 100 km/h from 1000 m, kept in m/s.
            Assert.Equal(100 / 3.6f, (float)dc.LineSection[TrackFields.speed, 1500], 4);
            // Beta stands on the row at 5000 m; the row at 1000 m has no stop.
            Assert.Equal("Beta", dc.LineSection[TrackFields.halt, 5000]?.ToString());
            Assert.Null(dc.LineSection[TrackFields.halt, 1500]);

            var ac = (MainResource<Complex>)Example.Load(true).Resource;
            // The AC example has a single station, and it is an ACSubStation.
            Assert.IsType<ACSubStation>(ac.LineSection.StationaryDevices.Single());
            Assert.Equal(50.0, ac.LineSection.Config.Frequency);
            // The AC file's resistance 0.19 and reactance 0.43 become one complex value, divided
            // by 1000 as on DC.
            Assert.Equal(new Complex(0.19, 0.43) / 1000, ac.LineSection.Config.SpecificLongitudinalImpedance);
        }

        [Fact]
        public void LoadLineRejectsFileWithoutItsColumns()
        {
            // A bare form with no line loaded. Both calls throw before Resource is assigned.
            var form = new MainForm();
            // DC stations need the columns A, usmernovace and Iusm that an AC stations file lacks.
            Assert.Throws<IOException>(() => form.LoadLine(Example.File("trat.csv"), Example.File("elektrizace_dc.csv"), Example.File("tns_ac.csv")));
            // Here the wagons file is passed as the track file.
            Assert.Throws<IOException>(() => form.LoadLine(Example.File("vozy.csv"), Example.File("elektrizace_dc.csv"), Example.File("tns_dc.csv")));
        }

        [Fact]
        public void LoadStockListsEnginesAndWagons()
        {
            var form = Example.Load(false);
            var resource = (MainResource<double>)form.Resource;
            Assert.Equal(new[] { true, false }, resource.Engines.Select(engine => engine.Recuperating));
            // The engine gets the line's maximum voltage, which the simulation test also passes
            // directly as 3900.
            Assert.Equal(3900, resource.Engines[0].MaxVoltage);
            Assert.Equal(new[] { "discBrakes", "brakeBlocksBgu" }, resource.Wagons.Select(wagon => wagon.Brakes.ToString()));
            Assert.All(resource.Engines.Concat(resource.Wagons), vehicle => Assert.True(vehicle.GetMaxBrakingForce(20) > 0));
            // The blocks for Nakladni's 45 t braked weight hold more than the adhesion of its 60 t.
            Assert.Equal(60000 * 0.001f * Constants.StandardGravityAcceleration * (7500 / (3.6f * 20 + 44) + 161), resource.Wagons[1].GetMaxBrakingForce(20), 0);
            // form.Controls finds the view by the Name that the designer gave it.
            var listed = ((ListView)form.Controls["vehiclesListView"]).Items.Cast<VehicleViewItem>().Select(item => item.Vehicle.Name);
            Assert.Equal(new[] { "Rekuperujici", "Odporova", "Osobni", "Nakladni" }, listed);
        }

        [Fact]
        public void ComposeTrainsetKeepsChosenVehiclesInOrder()
        {
            var form = Example.Load(false);
            var resource = (MainResource<double>)form.Resource;
            // The vehicles are passed out of file order on purpose, so the test shows that the
            // train keeps the given order.
            form.ComposeTrainset(new List<Vehicle> { resource.Engines[1], resource.Wagons[1], resource.Wagons[0] }, "smiseny");
            var train = resource.Trainsets.Single();
            Assert.Equal(new[] { "Odporova", "Nakladni", "Osobni" }, train.Trainset.Select(vehicle => vehicle.Name));
            Assert.Equal(188000, train.Mass);
            Assert.Equal(100 / 3.6f, train.MaxSpeed, 4);
            // The list box holds the same instance that the resource stores.
            Assert.Same(train, ((ListBox)form.Controls["trainsetsListBox"]).Items[0]);
        }

        [Fact]
        public void PlanRunStopsForLayoverAndReachesEnd()
        {
            var form = Example.Load(false);
            var resource = (MainResource<double>)form.Resource;
            form.ComposeTrainset(new List<Vehicle> { resource.Engines[0], resource.Wagons[0] }, "osobni");
            // One minute at Beta, the second stop on the route.
            Example.AnswerLayovers(TimeSpan.FromHours(1), 1, 60);
            form.PlanRun(resource.Trainsets[0], "vlak", 0, 0, 10000, 0);

            var manager = resource.TrainManagers.Single();
            // Samples one frame per second over the hour from 1:00, when the run starts.
            var frames = Enumerable.Range(0, 3600).Select(second => manager.Timetable.GetFrame(Constants.BeginTime.AddHours(1).AddSeconds(second))).ToList();
            Assert.Null(manager.Timetable.GetFrame(Constants.BeginTime.AddHours(1).AddSeconds(-1)));
            Assert.Equal(0, frames[0].Position);
            // Exactly 60 standing drifting frames at 5000 m make up the one-minute layover.
            Assert.Equal(60, frames.Count(frame => frame is DriftingTrainFrame && frame.Position == 5000 && frame.Speed == 0));
            var last = frames.Last(frame => frame != null);
            Assert.InRange(last.Position, 9900, 10000);
            // After the run ends the timetable returns null, so the last sampled second has no
            // frame.
            Assert.Null(frames.Last());
            // Speeds stay at or below 120 km/h, expressed in m/s, with a small tolerance.
            Assert.All(frames.Where(frame => frame != null), frame => Assert.True(frame.Speed <= 120 / 3.6f + 1e-3));
            // Braking slows a train by no more than a second's deceleration, up to each stop.
            Assert.All(frames.Zip(frames.Skip(1), (before, after) => (before: before as BrakingTrainFrame, after)).Where(pair => pair.before != null && pair.after != null),
                pair => Assert.True(pair.before.Speed - pair.after.Speed <= pair.before.Deceleration + 1e-3));
        }

        [Fact]
        public void PlanRunRejectsEqualOrOffLinePoints()
        {
            var form = Example.Load(false);
            var resource = (MainResource<double>)form.Resource;
            form.ComposeTrainset(new List<Vehicle> { resource.Engines[0] }, "lok");
            // Equal begin and end positions leave no direction to run in.
            Assert.Throws<ArgumentException>(() => form.PlanRun(resource.Trainsets[0], "stoji", 5000, 0, 5000, 0));
            // 12000 m lies beyond the example line, whose stations stand at 0 and 10000 m.
            Assert.Throws<InvalidOperationException>(() => form.PlanRun(resource.Trainsets[0], "mimo", 0, 0, 12000, 0));
            // Neither failed call left a manager behind.
            Assert.Empty(resource.TrainManagers);
        }
    }
}
