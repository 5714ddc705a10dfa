/*
 * Models an AC traction substation as a SpiceSharp subcircuit: a voltage source with AC magnitude
 * equal to the line's substation voltage, in series with one equivalent resistor, between output
 * node L and GND. The constructor rejects a supply without a frequency and derives the resistor
 * from the short-circuit power of the supply system and the transformer data. After the simulation
 * stores the node's voltage and current in VoltageCurrent, GetSummary reports the loss.
 * ACSubStationConfig holds per-station parameters with defaults, and ParseFromFile builds one
 * station per CSV data row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpiceSharp.Components;
using System.Numerics;

namespace dip
{
    /// <summary>
    /// Stationary device on the AC line; its internal nodes are SRC (source to resistor) and L
    /// (output), with GND as return.
    /// </summary>
    class ACSubStation : IStationaryDevice<Complex>
    {
        /// <summary>
        /// NominalVoltage, Position and LineConfig all read through this field, so the constructor
        /// assigns it before it first reads NominalVoltage.
        /// </summary>
        private readonly ACSubStationConfig config;

        /// <summary>
        /// Napětí zdroje v napájecí stanici.
        /// </summary>
        public double NominalVoltage => LineConfig.SubstationVoltage;

        /// <summary>
        /// Poloha napájecí stanice.
        /// </summary>
        public float Position => config.Position;

        /// <summary>
        /// Dvojce napětí a proudu ve výstupním uzlu.
        /// </summary>
        public VoltageCurrent<Complex> VoltageCurrent { get; set; }

        /// <summary>
        /// Konfigurace.
        /// </summary>
        public ElectroConfig<Complex> LineConfig => config.ElectroConfig;

        /// <summary>
        /// Náhradní odpor napájecí stanice.
        /// </summary>
        private readonly double resistance;

        /// <summary>
        /// Filled once by the constructor with the source and the resistor; ToComponent copies
        /// these references into every subcircuit it builds.
        /// </summary>
        private IList<ICircuitComponent> components = new List<ICircuitComponent>(2);

        public ACSubStation(ACSubStationConfig config)
        {
            // Napájecí stanice vyžaduje střídavý proud.
            if (!config.ElectroConfig.Frequency.HasValue)
            {
                // Thrown before the config is stored, so no components are built for a DC supply.
                throw new ArgumentException("nulová frekvence napájecího systému");
            }
            this.config = config;
            // The DC value is 0; only the AC magnitude set below drives the circuit.
            var source = new Voltagesource("V1", "SRC", "GND", 0);
            source.VSRCacMag.Set(NominalVoltage);
            components.Add(source);

            // For example, with a hypothetical 25000 V, u² is 6.25e8 and the default Sk of 6.409e9
            // gives about 0.0975 Ω.
            var voltageSquare = NominalVoltage * NominalVoltage;
            // Division by a zero Sk yields infinity, not an exception, because the operands are
            // double.
            var substationShortCircuitResistance = voltageSquare / config.Sk;
            // b * u^2 / (100 * S_n)  ===  b / 100 * (u/I_n) ^2
            var transformatorShortCircuitResistance = (config.uk * voltageSquare) / (100 * config.Sn);

            // The supply-system part is counted twice. Continuing the example with uk 12 and Sn
            // 12.5e6, the transformer part is 12·6.25e8/1.25e9 = 6 Ω, so the resistance is
            // 2·0.0975 + 6 ≈ 6.195 Ω.
            resistance =  2 * substationShortCircuitResistance + transformatorShortCircuitResistance;
            components.Add(new Resistor("R1", "SRC", "L", resistance));
        }

        /// <summary>
        /// Each call builds a new subcircuit under the given name, with pins L and GND; the
        /// internal names V1 and R1 stay local to it.
        /// </summary>
        public ICircuitComponent ToComponent(string name)
        {
            Subcircuit subcircuit = new Subcircuit(name, "L", "GND");
            subcircuit.Objects.Add(components.ToArray());

            return subcircuit;
        }

        public ISummary<Complex> GetSummary(DateTime time)
        {
            // The double nominal voltage is converted to a Complex with zero imaginary part, so
            // the voltage drop is the nominal voltage minus the simulated output voltage.
            // VoltageCurrent must already be set; if it is null, this line throws
            // NullReferenceException.
            var lost = Utils.ComputePower((Complex.Subtract(NominalVoltage, VoltageCurrent.Voltage)), VoltageCurrent.Current);
            return new SubStationSummary<Complex>(time, Position, VoltageCurrent, lost);
        }

        /// <summary>
        /// Column headers for the summary CSV. They are static, so Labels returns this same list
        /// instance for every station.
        /// </summary>
        private static readonly List<string> labels = new List<string> { "cas", "pozice", "napeti", "proud", "ztraty" };
        /// <summary>
        /// Position is formatted with the current culture, so the decimal separator in the file
        /// name depends on it.
        /// </summary>
        public string File => $"TNS_{Position}.csv";
        public IList<string> Labels => labels;
    }


    class ACSubStationConfig
    {
        /// <summary>
        /// Set only through the constructor; every station parsed from one file shares this
        /// instance.
        /// </summary>
        public ElectroConfig<Complex> ElectroConfig { get; }

        /// <summary>
        /// Poloha.
        /// </summary>
        public float Position { get; set; }

        /// <summary>
        /// Zkratový výkon v systému.
        /// </summary>
        public double Sk { get; set; } = 6.409e+09;

        /// <summary>
        /// Zdaánlivý výkon transformátoru.
        /// 12,5MVA
        /// </summary>
        public double Sn { get; set; } = 12.5e+06;

        /// <summary>
        /// Napětí nakrátko transformátoru v procentech.
        /// </summary>
        public float uk { get; set; } = 12;

        public ACSubStationConfig(ElectroConfig<Complex> electroConfig) 
            => this.ElectroConfig = electroConfig;

        /// <summary>
        /// CsvFileReader reads the header line first and then each row. A missing header label
        /// throws IOException, and a cell that the current culture cannot parse throws
        /// FormatException. Each row becomes one station, so the frequency check runs per row. The
        /// using block disposes the reader even when an exception is thrown.
        /// </summary>
        public static List<ACSubStation> ParseFromFile(string path, ElectroConfig<Complex> electroConfig)
        {
            List<ACSubStation> devices = new List<ACSubStation>();
            using (CsvFileReader reader = new CsvFileReader(path))
            {
                IList<IDictionary<Enum, string>> lines = reader.GetLines(fieldsAndLabels);
                foreach (var item in lines)
                {
                    ACSubStationConfig config = new ACSubStationConfig(electroConfig);
                    config.Position = float.Parse(item[ACSubStationConfigFields.position]);
                    config.uk = float.Parse(item[ACSubStationConfigFields.uk]);
                    config.Sk = double.Parse(item[ACSubStationConfigFields.Sk]);
                    config.Sn = double.Parse(item[ACSubStationConfigFields.Sn]);
                    devices.Add(new ACSubStation(config));
                }
            }
            return devices;
        }

        /// <summary>
        /// Maps each field to its header text in the CSV; ParseFromFile reads exactly these four
        /// keys from each row.
        /// </summary>
        protected static readonly Dictionary<Enum, string> fieldsAndLabels = new Dictionary<Enum, string>
        {
            [ACSubStationConfigFields.position] = "poloha",
            [ACSubStationConfigFields.Sn] = "Sn",
            [ACSubStationConfigFields.Sk] = "Sk",
            [ACSubStationConfigFields.uk] = "uk"
        };
    }
}
