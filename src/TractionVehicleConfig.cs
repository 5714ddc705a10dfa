/*
 * Holds one traction vehicle's drive and electrical parameters, parsed from a CSV row keyed by
 * column label. The line frequency and voltage bounds are supplied by the caller. ParseFromFile
 * reads the same file twice, once for the base vehicle data and once for these columns. It pairs
 * the results by row index into TractionUnit objects.
 */
using System.Collections.Generic;
using System.Linq;

namespace dip
{
    public class TractionVehicleConfig
    {
        public float MaxPower { get; }
        public float MaxCouplingForce { get; }
        public float MotorEfficiency { get; }
        public float TransmissionEfficiency { get; }
        public float OwnConsumptionCoeff { get; }
        public double? Frequency { get; }
        public float RegulatorEfficiency { get; }
        public float TransformerEfficiency { get; }
        public bool Recuperating { get; }
        public double MaxVoltage { get; }
        public double MinVoltage { get; }

        /// <summary>
        /// Maps each field to the CSV column header it is read from; the reader uses it to key each
        /// row.
        /// </summary>
        protected static readonly Dictionary<System.Enum, string> fieldsAndLabels = new Dictionary<System.Enum, string>
        {
            { TractionVehicleConfigFields.k, "k" },
            { TractionVehicleConfigFields.maxForce, "maxSila" },
            { TractionVehicleConfigFields.maxPower, "vykon" },
            { TractionVehicleConfigFields.motorEff, "ucinnostMotor" },
            { TractionVehicleConfigFields.recuperating, "rekuperuje" },
            { TractionVehicleConfigFields.regulatorEff, "ucinnostRegulace" },
            { TractionVehicleConfigFields.transformerEff, "ucinnostTrafo" },
            { TractionVehicleConfigFields.transmissionEff, "ucinnostPrevodovka" }
        };

        public TractionVehicleConfig(
            IDictionary<System.Enum, string> line,
            double? freq,
            double maxVoltage,
            double minVoltage)
        {
            // float.Parse and bool.Parse follow the current culture's format and throw on text
            // they cannot parse, so one bad cell aborts the whole file.
            MaxPower = float.Parse(line[TractionVehicleConfigFields.maxPower]);
            MaxCouplingForce = float.Parse(line[TractionVehicleConfigFields.maxForce]);
            MotorEfficiency = float.Parse(line[TractionVehicleConfigFields.motorEff]);
            TransmissionEfficiency = float.Parse(line[TractionVehicleConfigFields.transmissionEff]);
            OwnConsumptionCoeff = float.Parse(line[TractionVehicleConfigFields.k]);
            // Frequency and both voltage bounds come from the caller, so every vehicle read from
            // one file shares them.
            Frequency = freq;
            RegulatorEfficiency = float.Parse(line[TractionVehicleConfigFields.regulatorEff]);
            TransformerEfficiency = float.Parse(line[TractionVehicleConfigFields.transformerEff]);
            Recuperating = bool.Parse(line[TractionVehicleConfigFields.recuperating]);
            MaxVoltage = maxVoltage;
            MinVoltage = minVoltage;
        }

        public static List<TractionUnit> ParseFromFile(string file,
            double nominalVoltage,
            double? freq,
            double maxVoltage,
            double minVoltage)
        {
            // Base vehicle data comes from a separate pass over the same file. Row i of the pass
            // below is matched to vehicles[i], so both passes must see the rows in the same order.
            var vehicles = VehicleConfig.ParseFromFile(file, nominalVoltage);
            var result = new List<TractionUnit>();
            using (var reader = new CsvFileReader(file))
            {
                var enumeratedLines = reader.GetLines(fieldsAndLabels).Select((line, index) => (line, index));
                foreach(var item in enumeratedLines)
                {
                    result.Add(new TractionUnit(
                        vehicles[item.index],
                        new TractionVehicleConfig(item.line, freq, maxVoltage, minVoltage)));
                }
                // Returning inside the using block disposes the reader only after all rows have
                // been consumed.
                return result;
            }
        }
    }
}
