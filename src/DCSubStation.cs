/*
 * Models a DC traction substation as a SpiceSharp subcircuit with pins L and GND. A DC voltage
 * source from GND to SRC feeds resistor R1 to node DIODE, and diode D1 then connects to L. In
 * SPICE the diode's first node is the anode, so conduction runs from the station into L. The
 * constructor rejects a supply that has a frequency and derives R1 from the rectifier, transformer
 * and supply-system data. GetSummary reports the resistor loss once the simulation has filled
 * VoltageCurrent. DCSubStationConfig holds per-station parameters with defaults and parses one
 * station per CSV row.
 */
using SpiceSharp.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace dip
{
    class DCSubStation : IStationaryDevice<double>
    {
        private readonly DCSubStationConfig config;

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
        public VoltageCurrent<double> VoltageCurrent { get; set; }

        /// <summary>
        /// Konfigurace.
        /// </summary>
        public ElectroConfig<double> LineConfig => config.ElectroConfig;

        /// <summary>
        /// Náhradní odpor, který nastavuje příslušné stejnosměrné napětí.
        /// </summary>
        private readonly double resistance;

        /// <summary>
        /// Holds the diode, the source and the resistor; ToComponent reuses these same instances in
        /// every subcircuit.
        /// </summary>
        private IList<ICircuitComponent> components = new List<ICircuitComponent>(3);

        public DCSubStation(DCSubStationConfig config)
        {
            // Měnírna vyžaduje stejnosměrný proud.
            if (config.ElectroConfig.Frequency.HasValue)
            {
                throw new ArgumentException("nenulová frekvence napájecího systému");
            }
            // Must precede the use of NominalVoltage, which reads through config.
            this.config = config;
            var diode = new Diode("D1");
            diode.Connect("DIODE", "L");
            // Uses a freshly created DiodeModel on which no parameters are set here.
            diode.SetModel(new DiodeModel("DiodeModel"));
            components.Add(diode);

            components.Add(new Voltagesource("V1", "SRC", "GND", NominalVoltage));
            // Equivalent resistance = (U/I) · A · (uk/(100·n) + Sn/Sk). For example, with a
            // hypothetical 3000 V and the defaults: 3000/1500 = 2, then 2·0.6 = 1.2, 7.5/200 =
            // 0.0375, 5.3e6/6.409e6 ≈ 0.827, giving 1.2·0.8645 ≈ 1.037 Ω. A zero RectifierCurrent
            // or a zero ParallelRectifiers gives infinity, because the divisions are
            // floating-point.
            resistance = (NominalVoltage / config.RectifierCurrent) * config.A *
                         ((config.uk / (100 * config.ParallelRectifiers)) + (config.Sn / config.Sk));
            components.Add(new Resistor("R1", "SRC", "DIODE", resistance));
        }

        public ICircuitComponent ToComponent(string name)
        {
            // The name applies to the subcircuit only; D1, V1 and R1 keep their local names inside
            // it.
            Subcircuit subcircuit = new Subcircuit(name, "L", "GND");
            subcircuit.Objects.Add(components.ToArray());

            return subcircuit;
        }

        public override string ToString()
            => "měnírna 3kV";

        public ISummary<double> GetSummary(DateTime time)
        {
            // Counts only the I²R loss in R1; the diode's drop is not included. For example, 1000
            // A through 1.037 Ω gives about 1.04 MW.
            var lost = VoltageCurrent.Current * VoltageCurrent.Current * resistance;
            return new SubStationSummary<double>(time, Position, VoltageCurrent, lost);
        }

        private static readonly List<string> labels = new List<string> { "cas", "pozice", "napeti", "proud", "ztraty" };
        public string File => $"TNS_{Position}.csv";
        public IList<string> Labels => labels;
    }

    /// <summary>
    /// Per-station parameters; each property except ElectroConfig may be overwritten by
    /// ParseFromFile.
    /// </summary>
    class DCSubStationConfig
    {
        /// <summary>
        /// Parametr A z náhradního schéma - favoritně 0.6.
        /// </summary>
        public float A { get; set; } = 0.6f;

        public float Position { get; set; }

        /// <summary>
        /// Zkratové napětí transformátoru v procentech.
        /// </summary>
        public float uk { get; set; } = 7.5f;

        /// <summary>
        /// Počet paralelně spojených usměrňovačů.
        /// </summary>
        public int ParallelRectifiers { get; set; } = 2;

        /// <summary>
        /// Zkratový výkon napájecího systému.
        /// </summary>
        public double Sk { get; set; } = 6.409e+06;

        /// <summary>
        /// Zdaánlivý výkon transformátoru.
        /// </summary>
        public double Sn { get; set; } = 5.3e+06;

        /// <summary>
        /// Jmenovitý proud usměrňovace.
        /// </summary>
        public double RectifierCurrent { get; set; } = 1.5e+03;


        /// <summary>
        /// Set once by the constructor and shared by every station parsed in one call.
        /// </summary>
        public ElectroConfig<double> ElectroConfig { get; }

        public DCSubStationConfig(ElectroConfig<double> electroConfig)
            => this.ElectroConfig = electroConfig;

        /// <summary>
        /// Reads all seven columns for each row. A missing header label throws IOException, and a
        /// badly formatted number throws FormatException for the current culture.
        /// </summary>
        public static IList<DCSubStation> ParseFromFile(string path, ElectroConfig<double> electroConfig)
        {
            List<DCSubStation> devices = new List<DCSubStation>();
            using (CsvFileReader reader = new CsvFileReader(path))
            {
                IList<IDictionary<Enum, string>> lines = reader.GetLines(fieldsAndLabels);
                foreach (var item in lines)
                {
                    DCSubStationConfig config = new DCSubStationConfig(electroConfig);
                    config.Position = float.Parse(item[DCSubstationConfigFields.position]);
                    config.uk = float.Parse(item[DCSubstationConfigFields.uk]);
                    config.Sk = double.Parse(item[DCSubstationConfigFields.Sk]);
                    config.Sn = double.Parse(item[DCSubstationConfigFields.Sn]);
                    config.ParallelRectifiers = int.Parse(item[DCSubstationConfigFields.parallelRectifiers]);
                    config.RectifierCurrent = double.Parse(item[DCSubstationConfigFields.rectifierCurrent]);
                    config.A = float.Parse(item[DCSubstationConfigFields.A]);
                    devices.Add(new DCSubStation(config));
                }
            }
            return devices;
        }

        /// <summary>
        /// Header texts for the seven fields read by ParseFromFile.
        /// </summary>
        protected static readonly Dictionary<Enum, string> fieldsAndLabels = new Dictionary<Enum, string>
        {
            [DCSubstationConfigFields.position] = "poloha",
            [DCSubstationConfigFields.Sn] = "Sn",
            [DCSubstationConfigFields.Sk] = "Sk",
            [DCSubstationConfigFields.uk] = "uk",
            [DCSubstationConfigFields.A] = "A",
            [DCSubstationConfigFields.parallelRectifiers] = "usmernovace",
            [DCSubstationConfigFields.rectifierCurrent] = "Iusm",
        };
    }

}
