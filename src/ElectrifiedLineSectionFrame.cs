/*
 * Builds and solves an electrical circuit for one moment of a line section, from its stationary
 * devices and its train frames. Devices at the same position share a line node L{i}, and
 * consecutive nodes are joined by longitudinal impedances. Each device runs from its node to
 * ground through a zero-volt source that serves as a current meter. ComputeAsync first builds the
 * circuit and then runs a DC operating point or a single-frequency AC analysis, chosen by T. The
 * export handler writes each device's voltage and current back onto the device and records the
 * power loss of each impedance. GetSummary reports the losses that ComputeAsync left, so it must
 * come after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using Generic;
using Generic.Math;
using SpiceSharp;
using SpiceSharp.Components;
using SpiceSharp.Diagnostics;
using SpiceSharp.Simulations;

namespace dip {
	class ElectrifiedLineSectionFrame<T> :
		IElectrifiedLineSectionFrame<T>, ISummarizable<T> where T : struct, IEquatable<T>, IFormattable {
		private readonly List<IElectricTrainFrame<T>> trainFrames;
		private readonly IElectrifiedLineSection<T> lineSection;
		/// <summary>
		/// Entry i joins node L{i} to L{i+1}.
		/// </summary>
		private List<ICircuitComponent> longitudinalImpedances;
		/// <summary>
		/// One loss per impedance, in the same order as longitudinalImpedances.
		/// </summary>
		private List<T> longitudinalLosses;
		/// <summary>
		/// Sorted by ascending position, and an entry's index is its node number in L{index}.
		/// </summary>
		private IList<PointWithDevices> transverseDevices;
		private static readonly EventHandler<WarningArgs> throwOnWarning = (object sender, WarningArgs e) => { throw new InvalidOperationException(e.Message); };

		public ElectrifiedLineSectionFrame(IElectrifiedLineSection<T> lineSection,
			List<IElectricTrainFrame<T>> trainFrames) {
			this.lineSection = lineSection;
			this.trainFrames = trainFrames;
		}

		/// <summary>
		/// Does the same work as ComputeAsync.
		/// </summary>
		public async Task ComputeNoRecuperationAsync() {
			await this.ComputeAsync();
		}

		public async Task ComputeAsync() {
			this.setUpCircuit();
			await this.solveAsync();
		}

		/// <summary>
		/// The meter names TA{index} are counted across stationary devices and trains together, so
		/// they stay unique. For example, a stationary device at 0, one at 10 and a train at 10
		/// give two points: 0 with TA0, and 10 with TA1 and TA2.
		/// </summary>
		private void mergeStationaryDevicesAndTrainFrames() {
			this.transverseDevices = this.lineSection.StationaryDevices
				.Cast<IElectricDeviceOnLineSection<T>>()
				.Concat(this.trainFrames.Cast<IElectricDeviceOnLineSection<T>>())
				.Select((device, index) => new PointWithDevices.Branch(device, new Voltagesource($"TA{index}")))
				.GroupBy(device => device.device.Position)
				.OrderBy(group => group.Key)
				.Select(group => new PointWithDevices(group.Key, group.ToList()))
				.ToList();
		}

		private void setUpCircuit() {
			this.mergeStationaryDevicesAndTrainFrames();
			var indexedDevices = this.transverseDevices.Select((point, index) => (point, index)).ToList();
			// At least one device is needed: with none, the capacity would be -1, and List rejects
			// that.
			int impedancesCount = indexedDevices.Count() - 1;
			this.longitudinalImpedances = new List<ICircuitComponent>(impedancesCount);
			this.longitudinalLosses = new List<T>(impedancesCount);

			// The handler on the static event is added once, so any circuit warning from then on
			// throws.
			CircuitWarning.WarningGenerated -= throwOnWarning;
			CircuitWarning.WarningGenerated += throwOnWarning;

			float previousPosition = 0.0f;
			foreach((PointWithDevices point, int index) in indexedDevices) {
				float position = point.position;
				// Grouping and sorting make positions strictly increasing, so only the first point
				// is skipped here. With points at 0 and 10, index 1 adds LONG0 over 0..10 between
				// L0 and L1.
				if(position > indexedDevices.First().point.position) {
					ICircuitComponent impedance = this.lineSection.MakeLongitudinalImpedance(previousPosition, position, $"LONG{index-1}");
					impedance.Connect($"L{index-1}", $"L{index}");
					this.longitudinalImpedances.Add(impedance);
					this.circuit.Objects.Add(impedance);
				}
				foreach((PointWithDevices.Branch branch, int subIndex) in point.branches.Select((branch, subIndex) => (branch, subIndex))) {
					// Device current flows from L{index} to a private node, then through the 0 V
					// meter to ground, so the meter's current is the branch current.
					var transverseDevice = branch.device.ToComponent($"T{index}_{subIndex}");
					transverseDevice.Connect($"L{index}", $"GND_{index}_{subIndex}");
					branch.ampermeter.Connect("GND", $"GND_{index}_{subIndex}");
					branch.ampermeter.VSRCdcValue.Set(0.0);
					this.circuit.Objects.Add(branch.ampermeter, transverseDevice);
				}
				// The 1 MΩ resistor ties every line node to ground through a DC path, so Check
				// does not reject a node as floating.
				this.circuit.Objects.Add(new Resistor($"THELP{index}", $"L{index}", "GND", 1e6));
				previousPosition = position;
			}
			this.circuit.Check();
		}

		/// <summary>
		/// For DC it reads the real node voltage and meter current; for AC it reads their phasors.
		/// </summary>
		private VoltageCurrent<T> extractVc(SimulationData data, string node, Voltagesource ampermeter) {
			VoltageCurrent<T> vc = null;
			Utils.ExecuteByType<T>(() => // pro DC
			vc = new VoltageCurrent<T>(
				GenericMath.Convert<double, T>(data.GetVoltage(node)),
				GenericMath.Convert<double, T>(ampermeter.GetCurrent(this.circuit))
			),
			() => // pro AC
			vc = new VoltageCurrent<T>(
				GenericMath.Convert<Complex, T>(data.GetPhasor(node)),
				GenericMath.Convert<Complex, T>(ampermeter.GetComplexCurrent(this.circuit))
			));
			return vc;
		}

		private async Task solveAsync() {
			ISimulation sim = null;
			// For AC, a linear sweep with one point from the configured frequency to itself solves
			// just that frequency.
			Utils.ExecuteByType<T>(
				() => sim = new OP("SIM"), // pro DC
				() => sim = new AC("SIM", "lin", 1, this.lineSection.Config.Frequency.Value, this.lineSection.Config.Frequency.Value) // pro AC
			);
			sim.OnExportSimulationData += (object sender, SimulationData data) => {
				var transverseCurrents = new List<T>(this.transverseDevices.Count() - 1);
				// k matches the node index used in the names L{k}.
				foreach ((PointWithDevices point, int k) in this.transverseDevices.Select((point, k) => (point, k))) {
					transverseCurrents.Add(default);
					foreach (PointWithDevices.Branch device in point.branches) {
						VoltageCurrent<T> deviceVoltageCurrent = this.extractVc(data, $"L{k}", device.ampermeter);
						device.device.VoltageCurrent = deviceVoltageCurrent;
						// Sums the currents of all branches that share node k.
						transverseCurrents[k] = GenericMath.Add(transverseCurrents[k], deviceVoltageCurrent.Current);
					}
				}
				// Entry i is used as the current through impedance i, which joins L{i} to L{i+1},
				// so entries past the last impedance are not read.
				List<T> longitudinalCurrents = Utils.CumulativeSum(transverseCurrents).ToList();
				foreach((ICircuitComponent impedance, int index) in this.longitudinalImpedances.Select((impedance, index) => (impedance, index))) {
					T voltage = default, current = default;
					Utils.ExecuteByType<T>(() => // pro DC
					{
						// Voltage drop across impedance index, taken as L{index} minus L{index+1}.
						voltage = GenericMath.Convert<double, T>(
							data.GetVoltage($"L{index}", $"L{index + 1}")
						);
						current = longitudinalCurrents[index];
					},
					() => // pro AC
					{
						voltage = GenericMath.Convert<Complex, T>(
							data.GetPhasor($"L{index}", $"L{index + 1}")
						);
						current = longitudinalCurrents[index];
					});
					// Losses are appended in impedance order while the simulation exports its
					// data.
					this.longitudinalLosses.Add(Utils.ComputePower(voltage, current));
				}
			};
			// The simulation runs on the thread pool; the export handler above fills the device
			// values and losses during that run.
			await Task.Run(() => this.circuit.Simulate(sim));
		}

		public string File => "trat.csv";

		private static readonly List<string> labels =
			new List<string> { "cas", "ztraty" };
		public IList<string> Labels => labels;

		/// <summary>
		/// Shared by setUpCircuit, extractVc and solveAsync; meter currents are read against this
		/// same circuit.
		/// </summary>
		private Circuit circuit = new Circuit();

		public ISummary<T> GetSummary(DateTime time) =>
			new LineSectionSummary<T>(time, this.longitudinalLosses);

		/// <summary>
		/// One line node: its position and every device placed there.
		/// </summary>
		private struct PointWithDevices {
			public readonly float position;
			public readonly List<Branch> branches;

			public PointWithDevices(float position, List<Branch> branches) {
				this.position = position;
				this.branches = branches;
			}

			public struct Branch {
				public readonly Voltagesource ampermeter;
				public readonly IElectricDeviceOnLineSection<T> device;
				public Branch(IElectricDeviceOnLineSection<T> device, Voltagesource ampermeter) {
					this.device = device;
					this.ampermeter = ampermeter;
				}
			}
		}
	}
}
