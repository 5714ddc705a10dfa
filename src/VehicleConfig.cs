/*
 * Parses one vehicle per CSV row. fieldsAndLabels maps each field to the column label that
 * CsvFileReader reads. The constructor converts a row's strings into typed values, rescaling some
 * of them, and ParseFromFile wraps each result in a Vehicle. The nominal voltage comes from the
 * caller, not from the file.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace dip
{
    public class VehicleConfig
    {
        public string Name { get; }
        public float Mass { get; }
        public float MaxSpeed { get; }
        public float Length { get; }
        public float RotaryMassFactor { get; }
        public float BrakedWeight { get; }
        public BrakeType Brakes { get; }
        public double NominalVoltage { get; }
        public int AxleCount { get; }
        public float OtherConsumptionCoeff { get; }
        public float[] ResistancePolynomial { get; internal set; }  
        protected static readonly Dictionary<Enum, string> fieldsAndLabels = new Dictionary<Enum, string>
        {
            {VehicleConfigFields.a, "a"},
            {VehicleConfigFields.axleCount, "pocetNaprav"},
            {VehicleConfigFields.b, "b"},
            {VehicleConfigFields.brakedWeight, "brzdnaVaha"},
            {VehicleConfigFields.brakes, "brzdy"},
            {VehicleConfigFields.c, "c"},
            {VehicleConfigFields.length, "delka"},
            {VehicleConfigFields.mass, "hmotnost"},
            {VehicleConfigFields.maxSpeed, "maxRychlost"},
            {VehicleConfigFields.name, "nazev"},
            {VehicleConfigFields.otherConsumptionCoeff, "j"},
            {VehicleConfigFields.rotaryMassFactor, "ro"}
        };

        /// <summary>
        /// Numbers are parsed with the current culture, and a malformed value throws
        /// FormatException.
        /// </summary>
        public VehicleConfig(IDictionary<Enum, string> line, double nominalVoltage)
        {
            Name = line[VehicleConfigFields.name];
            Mass = float.Parse(line[VehicleConfigFields.mass]);
            // The file value is divided by 3.6, so 120 becomes about 33.33.
            MaxSpeed = float.Parse(line[VehicleConfigFields.maxSpeed])/3.6f;
            Length = float.Parse(line[VehicleConfigFields.length]);
            RotaryMassFactor = float.Parse(line[VehicleConfigFields.rotaryMassFactor]);
            // Scaled by 1000, so 45 becomes 45000, the value that Vehicle's brake formulas use.
            BrakedWeight = float.Parse(line[VehicleConfigFields.brakedWeight])*1000;
            // The text must match a BrakeType member name exactly, such as discBrakes.
            Brakes = (BrakeType) Enum.Parse(typeof(BrakeType), line[VehicleConfigFields.brakes]);
            AxleCount = int.Parse(line[VehicleConfigFields.axleCount]);
            NominalVoltage = nominalVoltage;
            OtherConsumptionCoeff = float.Parse(line[VehicleConfigFields.otherConsumptionCoeff]);
            // a, b and c become the constant, linear and quadratic terms used by
            // Vehicle.GetResistance.
            ResistancePolynomial = new[] {
                float.Parse(line[VehicleConfigFields.a]),
                float.Parse(line[VehicleConfigFields.b]),
                float.Parse(line[VehicleConfigFields.c])
            };
        }
        
        public static List<Vehicle> ParseFromFile(string file, double nominalVoltage)
        {
            using (var csv = new CsvFileReader(file))
            {
                var list = new List<Vehicle>();
                // A bad row throws and no list is returned; the using block still disposes the
                // reader.
                foreach (var line in csv.GetLines(fieldsAndLabels))
                {
                    list.Add(new Vehicle(new VehicleConfig(line, nominalVoltage)));
                }
                return list;
            }
        }
    }
}
