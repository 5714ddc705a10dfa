/*
 * Models an electric traction vehicle. From its config it derives tractive and electrodynamic
 * braking force limits. For a given speed and relative force it turns the drive into a SPICE
 * circuit element, plus a function that reports own consumption and loss once the line voltage is
 * known. ToTractive yields a resistor sized by power at nominal voltage. ToBraking yields a
 * resistor when not recuperating and a current-injecting subcircuit when recuperating. The two
 * fields set in the constructor feed every braking calculation.
 */
using Generic.Math;
using SpiceSharp.Components;
using System;

namespace dip
{
    public class TractionUnit : Vehicle
    {
        protected float brakingMotorEfficiency;
        protected float maxBrakingPower;
        private TractionVehicleConfig config;
        public float MaxPower => config.MaxPower;
        public float MaxCouplingForce => config.MaxCouplingForce;
        public float MotorEfficiency => config.MotorEfficiency;
        public float TransmissionEfficiency => config.TransmissionEfficiency;
        public float RegulatorEfficiency => config.RegulatorEfficiency;
        public float TransformerEfficiency => Frequency.HasValue ? config.TransformerEfficiency : 1f;
        public float OwnConsumptionCoeff => config.OwnConsumptionCoeff;
        public double? Frequency => config.Frequency;
        public bool Recuperating => config.Recuperating;
        public double MaxVoltage => config.MaxVoltage;
        public double MinVoltage => config.MinVoltage;
        public TractionUnit(Vehicle vehicle, TractionVehicleConfig config) : base(vehicle)
        {
            this.config = config;
            // Motor efficiency assumed for braking: with MotorEfficiency 0.9 this is 2·0.9 − 1 =
            // 0.8.
            brakingMotorEfficiency = 2f * MotorEfficiency - 1f;
            // Raises MaxPower by the braking efficiencies: MaxPower 1000, TransmissionEfficiency
            // 0.95 and braking efficiency 0.8 give 1000 / 0.76 ≈ 1316.
            maxBrakingPower = MaxPower / (TransmissionEfficiency * brakingMotorEfficiency);
        }
        protected virtual float GetMaxTractiveMotorForce(float speed)
        {
            // Speeds below 1 are raised to 1 so the power/speed hyperbola stays finite at
            // standstill.
            speed = (speed > 1f) ? speed : 1f;
            // Example: efficiencies 0.9 and 0.95, MaxPower 1000 and speed 10 give 0.855 · 1000 /
            // 10 = 85.5.
            return MotorEfficiency * TransmissionEfficiency * MaxPower / speed;
        }
        public virtual float GetMaxTractiveForce(float speed)
        {
            // The smallest of the coupling, motor and adhesion limits wins.
            return Math.Min(MaxCouplingForce, Math.Min(GetMaxTractiveMotorForce(speed), GetMaxAdhesiveForce(speed)));
        }
        public virtual IVehicleElectrical<T> ToTractive<T>(float speed, float relativeTractiveForce, string name) where T : struct, IEquatable<T>, IFormattable
        {
            var maxTractiveForce = GetMaxTractiveForce(speed);
            var maxMotorTractiveForce = GetMaxTractiveMotorForce(speed);
            // This is a ratio to the motor's own maximum, and it is multiplied back by
            // maxMotorTractiveForce below. So tractivePower equals relativeTractiveForce ·
            // maxTractiveForce · speed. Speed is not clamped here, so zero speed gives zero power.
            var motorTractiveForce = relativeTractiveForce * maxTractiveForce / maxMotorTractiveForce;

            var tractivePower = motorTractiveForce * maxMotorTractiveForce * speed;
            // Wheel power is divided by the whole efficiency chain, and TransformerEfficiency is 1
            // when Frequency is null. Example: 400 with 0.9 · 0.95 · 0.98 · 1 ≈ 0.838 gives ≈ 477.
            var tractionInputPower = tractivePower / (MotorEfficiency * TransmissionEfficiency * RegulatorEfficiency * TransformerEfficiency);
            var ownConsumptionPower = OwnConsumptionCoeff * tractionInputPower;
            var totalInputPower = ownConsumptionPower + tractionInputPower;
            var ownConsumption = new Resistor(name);
            // The resistor draws traction plus own consumption power at NominalVoltage. With
            // coefficient 0.05, 477 + 0.05 · 477 ≈ 501.
            Utils.SetResistorByPower(ownConsumption, NominalVoltage, totalInputPower);

            // The summary reports own consumption and, as loss, the gap between wheel power and
            // traction input power; the loss does not depend on the voltage.
            return new VehicleElectrical<T>(
                ownConsumption,
                voltage => new VehicleSummary<T>(
                    voltage,
                    GenericMath.Convert<float, T>(ownConsumptionPower),
                    _ => GetLoss<T>(tractivePower, tractionInputPower)));
        }

        public virtual IVehicleElectrical<T> ToBraking<T>(float speed, float relativeBrakingForce, string name) where T : struct, IEquatable<T>, IFormattable
        {
            speed = (speed > 1f) ? speed : 1f;
            var maxMotorBrakingForce = getEdbMotorMaxForce(speed);
            var maxBrakingForce = getEdbMaxForce(speed);
            var motorBrakingForce = relativeBrakingForce * maxBrakingForce / maxMotorBrakingForce;

            // With the clamp above, this equals relativeBrakingForce · maxBrakingForce · speed,
            // where speed is at least 1.
            var brakingPower = motorBrakingForce * maxMotorBrakingForce * speed;

            Func<T, VehicleSummary<T>> summaryFunc;
            ICircuitComponent ownConsumption;
            // Without recuperation the electrical side receives nothing, so all braking power
            // counts as loss.
            Func<T, T> lossFunc = _ => GetLoss<T>(brakingPower, 0);

            if (!Recuperating)
            {
                // Own consumption is a share of the power that would reach the electrical side,
                // yet the resistor still draws it from the line at NominalVoltage.
                var ownConsumptionPower = OwnConsumptionCoeff * brakingPower * brakingMotorEfficiency * TransmissionEfficiency * RegulatorEfficiency;
                ownConsumption = new Resistor(name);
                Utils.SetResistorByPower(ownConsumption as Resistor, NominalVoltage, ownConsumptionPower);
                summaryFunc = voltage => new VehicleSummary<T>(voltage, GenericMath.Convert<float, T>(ownConsumptionPower), lossFunc);
            }
            else
            {
                // Power fed back is braking power passed through the braking, transmission,
                // regulator and transformer efficiencies. Own consumption is taken out of it
                // before it reaches the line.
                var tractionOutputPower = brakingPower * brakingMotorEfficiency * TransmissionEfficiency * RegulatorEfficiency * TransformerEfficiency;
                var ownConsumptionPower = OwnConsumptionCoeff * tractionOutputPower;
                var electricOutputPower = tractionOutputPower - ownConsumptionPower;
                var result = new Subcircuit(name, new[] { "L", "GND" });
                
                // Injects electricOutputPower / MinVoltage; the resistor branch built below takes
                // back part of that current as the voltage at L rises.
                var currentSource = new Currentsource("SI1", "L", "GND", 0);
                result.Objects.Add(currentSource);

                var ctrlSource = new Voltagesource("REF1", "L", "CTRL", 0);
                result.Objects.Add(ctrlSource);

                // REF1 makes V(CTRL) = V(L) − MinVoltage, so this source sets V(R2) = V(L) + g ·
                // (V(L) − MinVoltage), with g = MinVoltage / (MaxVoltage − MinVoltage). REF2 then
                // gives V(R1) = (V(L) − MinVoltage) · MaxVoltage / (MaxVoltage − MinVoltage).
                result.Objects.Add(new VoltageControlledVoltagesource("CTRL1", "R2", "L", "CTRL", "GND", MinVoltage / (MaxVoltage - MinVoltage)));

                var clipSource = new Voltagesource("REF2", "R2", "R1", 0);
                result.Objects.Add(clipSource);

                // RES1 therefore carries (V(L) − MinVoltage) · electricOutputPower / ((MaxVoltage
                // − MinVoltage) · MinVoltage). That is zero at MinVoltage and equal to the
                // injected current at MaxVoltage. Example: 500/700 V and 100000 give a 200 A
                // source and 3.5 Ω; at 600 V, V(R1) = 350 and RES1 carries 100 A.
                result.Objects.Add(new Resistor("RES1", "R1", "GND", MinVoltage * MaxVoltage / electricOutputPower));

                result.Objects.Add(new Resistor("RHELP", "L", "GND", 1E6));

                // Without a frequency the sources get DC values, otherwise AC magnitudes; the
                // other set keeps the value 0 given at construction.
                if (!Frequency.HasValue)
                {
                    currentSource.ISRCdcValue.Set(electricOutputPower / MinVoltage);
                    ctrlSource.VSRCdcValue.Set(MinVoltage);
                    clipSource.VSRCdcValue.Set(MinVoltage);
                }
                else
                {
                    currentSource.ISRCacMag.Set(electricOutputPower / MinVoltage);
                    ctrlSource.VSRCacMag.Set(MinVoltage);
                    clipSource.VSRCacMag.Set(MinVoltage);
                }

                ownConsumption = result;

                summaryFunc = voltage => {
                    // Loss is the conversion loss plus the share of electricOutputPower set by
                    // where the voltage sits between MinVoltage and MaxVoltage. In the example
                    // above, 600 V gives a share of 0.5, adding 50000.
                    var loss = GenericMath.Add<T>(GetLoss<T>(brakingPower, tractionOutputPower),
                        GenericMath.MultiplyAlternative<T, float>(
                            GenericMath.DivideAlternative<T, double>(
                                GenericMath.Subtract<T>(voltage, GenericMath.Convert<double, T>(MinVoltage)),
                                MaxVoltage - MinVoltage),
                            electricOutputPower));
                    return new VehicleSummary<T>(
                        voltage,
                        GenericMath.Convert<float, T>(ownConsumptionPower),
                        _ => loss);
                };
            }

            return new VehicleElectrical<T>(ownConsumption, summaryFunc);
        }

        public override float GetMaxBrakingForce(float speed)
        {
            // Pneumatic force plus electrodynamic force, both together capped by adhesion.
            return Math.Min(pneumaticBrakingForce + getEdbMaxForce(speed), GetMaxAdhesiveForce(speed));
        }

        private float getEdbForceLimit(float speed)
        {
            // Grows linearly with speed: speed 10 and maxBrakingPower 1316 give 36 / 50 · 1316 ≈
            // 947.
            return speed * 3.6f * maxBrakingPower / 50;
        }

        private float getEdbMotorMaxForce(float speed)
        {
            speed = (speed > 1f) ? speed : 1f;
            // The linear limit stays below maxBrakingPower / speed while speed² < 50 / 3.6, that
            // is below about 3.73; above that the power hyperbola governs.
            return Math.Min(maxBrakingPower / speed, getEdbForceLimit(speed));
        }

        private float getEdbMaxForce(float speed)
        {
            return Math.Min(getEdbMotorMaxForce(speed), GetMaxAdhesiveForce(speed));
        }

        private T GetLoss<T>(double mechanicalPower, double electricalPower)
        {
            // Taken as an absolute difference, so the order of the two powers does not matter.
            return GenericMath.Convert<double, T>(Math.Abs(mechanicalPower - electricalPower));
        }
    }
}
