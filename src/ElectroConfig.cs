/*
 * Reads the electrical parameters of a line from the first data line of a CSV file. The column set
 * depends on T: the DC set has no reactance column, while the AC set adds one. A frequency of zero
 * means DC and is stored as null. The constructor rejects a frequency that does not match T. It
 * also builds the longitudinal impedance as a real or complex value divided by 1000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Generic.Math;

namespace dip {
	public class ElectroConfig<T> where T : struct, IEquatable<T>, IFormattable {
		// parsuje a obstarává konfig elektrifikačních parametrů
		// frekvence je bud frekvence nebo nic v DC
		// odpory se berou podle T

		public double NominalVoltage { get; }
		public double SubstationVoltage { get; }
		/// <summary>
		/// Null for DC lines and set for AC lines.
		/// </summary>
		public double? Frequency { get => this.frequency; }
		public double MaxVoltage { get; }
		public double MinVoltage { get; }
		public T SpecificLongitudinalImpedance { get; }

		private readonly double? frequency;

		public ElectroConfig(IDictionary<Enum, string> line) {
			this.NominalVoltage = double.Parse(line[ElectroConfigFields.nominalVoltage]);
			this.SubstationVoltage = double.Parse(line[ElectroConfigFields.substationVoltage]);
			// All numbers are parsed with the current culture's number format.
			this.frequency = double.Parse(line[ElectroConfigFields.frequency]);
			this.MaxVoltage = double.Parse(line[ElectroConfigFields.maxVoltage]);
			this.MinVoltage = double.Parse(line[ElectroConfigFields.minVoltage]);
			if (0.0 == this.Frequency) {
				this.frequency = null;
			}

			T impedance = default;
			Utils.ExecuteByType<T>(() => // pro DC
			{
				// A DC type requires a frequency of zero in the file.
				if (this.frequency != null) {
					throw new ArgumentException("nenulová frekvence pro DC trať");
				}
				// For example, a specific resistance of 150 gives 0.15.
				impedance = GenericMath.Convert<double, T>((double.Parse(line[ElectroConfigFields.specificResistance]) / 1000.0));
			},
			() => // pro AC
			{
				if (this.frequency == null) {
					throw new ArgumentException("nulová frekvence pro AC trať");
				}
				// Resistance 150 and reactance 400 give 0.15 + 0.4i.
				impedance = GenericMath.Convert<Complex, T>(new Complex(
				double.Parse(line[ElectroConfigFields.specificResistance]),
				double.Parse(line[ElectroConfigFields.specificReactance])
			) / 1000);
			});
			this.SpecificLongitudinalImpedance = impedance;
		}

		// parsování
		protected static readonly Dictionary<Enum, string> complexFieldsAndLabels = new Dictionary<Enum, string> {
			{ ElectroConfigFields.maxVoltage, "maxNapeti" },
			{ ElectroConfigFields.substationVoltage, "tnsNapeti" },
			{ ElectroConfigFields.nominalVoltage, "nomNapeti" },
			{ ElectroConfigFields.minVoltage, "minNapeti" },
			{ ElectroConfigFields.frequency, "frekvence" },
			{ ElectroConfigFields.specificResistance, "mernyOdpor" },
			{ ElectroConfigFields.specificReactance, "mernaReaktance" }
		};

		/// <summary>
		/// Without the reactance column, so DC files need not have one.
		/// </summary>
		protected static readonly Dictionary<Enum, string> simpleFieldsAndLabels = new Dictionary<Enum, string> {
			{ ElectroConfigFields.maxVoltage, "maxNapeti" },
			{ ElectroConfigFields.substationVoltage, "tnsNapeti" },
			{ ElectroConfigFields.nominalVoltage, "nomNapeti" },
			{ ElectroConfigFields.minVoltage, "minNapeti" },
			{ ElectroConfigFields.frequency, "frekvence" },
			{ ElectroConfigFields.specificResistance, "mernyOdpor" }
		};

		public static ElectroConfig<T> ParseFromFile(string file) {
			Dictionary<Enum, string> fieldsAndLabels = null;
			Utils.ExecuteByType<T>(() => fieldsAndLabels = simpleFieldsAndLabels,
					() => fieldsAndLabels = complexFieldsAndLabels);
			using (CsvFileReader reader = new CsvFileReader(file)) {
				// Only the first data line is used, and a file with no data line makes First
				// throw.
				return new ElectroConfig<T>(reader.GetLines(fieldsAndLabels).First());
			}
		}
	}
}
