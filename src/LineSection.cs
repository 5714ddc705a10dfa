using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace dip
{
    /// <summary>
    /// Předdefinovaný traťový úsek.
    /// </summary>
    public class LineSection : ILineSection, IEquatable<ILineSection>
    {
        /// <summary>
        /// Vrací traťové informace na daném místě.
        /// </summary>
        /// <value>Hodnota traťového pole na dané poloze.</value>
        /// <param name="field">Požadované traťové pole.</param>
        /// <param name="distance">Poloha, na které se má hodnota pole hledat.</param>
        public dynamic this[TrackFields field, float distance]
        {
            get
            {
                dynamic result;
                switch (field)
                {
                    case TrackFields.distance:
                        result = this.distance;
                        break;
                    case TrackFields.speed:
                        result = speed;
                        break;
                    case TrackFields.gradient:
                        result = gradient;
                        break;
                    case TrackFields.radius:
                        result = radius;
                        break;
                    case TrackFields.halt:
                        result = this.distance.Select(position => Stops.FirstOrDefault(stop => stop.Position == position)).ToList();
                        break;
                    default:
                        throw new System.ArgumentException();
                }
                // Picks the row whose start position is at or before the requested distance, so a
                // value holds from its own position up to the next row.
                return result[getIndexFromPosition(distance)];
            }
        }

        /// <summary>
        /// Předdefinovaný rychlostní profil na úseku trati. Obsahuje body typu <see cref="ISpeedPoint"/>,
        /// ve kterých se mění maximální povolená rychlost.
        /// </summary>
        /// <value>Předdefinovaný rychlostní profil na úseku trati.</value>
        public IReadOnlyList<ISpeedPoint> SpeedProfile { get; private set; }

        /// <summary>
        /// Rychlost na začátku úseku trati.
        /// </summary>
        /// <value>Rychlost traťového bodu.</value>
        public ISpeedPoint Begin => new SpeedPoint(distance.First(), speed.First());

        /// <summary>
        /// Rychlost na konci úseku trati.
        /// </summary>
        /// <value>Rychlost traťového bodu.</value>
        public ISpeedPoint End => new SpeedPoint(distance.Last(), speed.Last());

        /// <summary>
        /// Seznam vzdáleností v metrech od začátku tratového úseku oznacující odpovídající traťové pole.
        /// </summary>
        /// <value>Seznam vzdáleností v metrech od začátku úseku trati.</value>
        protected readonly List<float> distance = new List<float>();

        /// <summary>
        /// Seznam maximální přípustných rychlostí v m.s<sup>-1</sup> na příslušném
        /// úseku definovaném na začátku příslušnou pozicí.
        /// </summary>
        /// <value>Maximální přípustná rychlost.</value>
        protected readonly List<float> speed = new List<float>();

        /// <summary>
        /// Seznam stoupání.
        /// </summary>
        protected readonly List<float> gradient = new List<float>();

        /// <summary>
        /// Seznam poloměrů oblouků.
        /// </summary>
        protected readonly List<float> radius = new List<float>();

        /// <summary>
        /// Seznam indiců, které označují tunelové úseky na trati.
        /// </summary>
        protected readonly List<bool> tunnel = new List<bool>();
        protected readonly List<int> tracksCount = new List<int>();

        public List<Stop> Stops { get; protected set; } = new List<Stop>();

        /// <summary>
        /// Copy constructor: each list is copied so the new section can be changed without touching
        /// the source, and the derived resistances and speed profile are then rebuilt from the
        /// copies.
        /// </summary>
        public LineSection(LineSection ls)
        {
            distance = new List<float>(ls.distance);
            speed = new List<float>(ls.speed);
            gradient = new List<float>(ls.gradient);
            radius = new List<float>(ls.radius);
            Stops = new List<Stop>(ls.Stops);
            tunnel = new List<bool>(ls.tunnel);
            tracksCount = new List<int>(ls.tracksCount);
            init();
        }

        private void init()
        {
            // All per-row lists must have the same length, because the resistance calculation zips
            // them index by index and a shorter list would silently drop rows.
            int length = distance.Count;

            if (length != speed.Count ||
                length != gradient.Count ||
                length != radius.Count ||
                length != tunnel.Count ||
                length != tracksCount.Count)
            {
                throw new InvalidOperationException("nestejný počet položek parametrů tratě");
            }

            // Resistances and the speed profile are derived only here, so any later change to the
            // row lists leaves them out of date.
            computeTrackResistances();
            computeMaxSpeedProfile();
        }

        /// <summary>
        /// Konstruktor pro načtení úseku trati se souboru.
        /// </summary>
        /// <param name="fileName">Specifikuje trasu ke konfiguračnímu souboru se zapsanou mapou trati.</param>
        public LineSection(string fileName)
        {
            using (var file = new CsvFileReader(fileName))
            {
                foreach (var line in file.GetLines(fieldsAndLabels))
                {
                    // Rows are taken in file order, and lookups assume the positions ascend, since
                    // the index search returns the last row whose position is not beyond the
                    // query.
                    var position = float.Parse(line[TrackFields.distance]);
                    distance.Add(position);
                    // The file gives speed in km/h and it is stored in m/s, so 72 km/h becomes 20
                    // m/s.
                    speed.Add(float.Parse(line[TrackFields.speed]) / 3.6f);
                    gradient.Add(float.Parse(line[TrackFields.gradient]));
                    radius.Add(float.Parse(line[TrackFields.radius]));
                    tracksCount.Add(int.Parse(line[TrackFields.tracksCount]));
                    tunnel.Add(bool.Parse(line[TrackFields.tunnel]));
                    //nacteni zastavek
                    if (!string.IsNullOrEmpty(line[TrackFields.halt]))
                        Stops.Add(new Stop(line[TrackFields.halt], float.Parse(line[TrackFields.distance])));
                }
            }

            // Validation runs after the whole file has been read, so a file whose columns differ
            // in count fails only here, once the file has been closed.
            init();
        }

        /// <summary>
		///Metoda, která vypočítá index odpovídající určité poloze na traťovém úseku.
		/// </summary>
		/// <param name="position">Poloha ve kterém index vypočítáme.</param>
		/// <returns>Index polohy.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
		/// Jestliže index je mimo traťovou mapu.</exception>
		private int getIndexFromPosition(float position)
        {
            // Positions beyond the last row are rejected, and a position before the first row
            // makes the search return -1.
            if (position < 0 || position > distance.Last())
                throw new ArgumentOutOfRangeException();

            // The search is linear, so with N rows each lookup costs O(N), and it runs once for
            // every vehicle on every force evaluation.
            return distance.FindLastIndex(x => x <= position);
        }

        /// <summary>
		/// Metoda vypočítá a vrací statickou odporovou sílu působící na soupravu. Sečte se odpor soupravy
		/// a traťové odpory vozidel, která leží na tomto traťovém úseku.
		/// </summary>
		/// <returns>Statická odporová síla.</returns>
		/// <param name="train">Souprava pohybující se po trati.</param>
		/// <exception cref="ArgumentException">Pokud není zadán směr.</exception>
		public float ComputeStaticResistiveForce(IMovingTrainFrame train)
        {
            TrackDirection direction = train.Direction;
            if (direction == TrackDirection.none)
                throw new ArgumentException("nebyl vybrán směr pohybu soupravy", nameof(train.Direction));

            //staticky odpor nárazového vozidla
            var leaderForce = resistanceToForce(train.Train.GetTrainResistance(train.Speed), train.Train.Mass);
            // Only the vehicles lying on this section contribute track resistance, and the leading
            // vehicle's own train resistance is added separately.
            var trainsetMassesAndPositions = getRelevantVehicleMasses(train);

            float trainsetResistiveForce = 0;
            // Aggregate with no seed throws on an empty sequence, so this guard keeps the sum at
            // zero when no vehicle is on the section.
            if (trainsetMassesAndPositions.Count() > 0)
                trainsetResistiveForce =
                    trainsetMassesAndPositions
                    .Select((item, index) =>
                    {//item is the trainset's tuple
                        // The resistance list for the current direction is indexed by the row that
                        // covers the vehicle's position.
                        var vehicleTrackResistance = trackResistance[direction][getIndexFromPosition(item.position)];
                        return resistanceToForce(vehicleTrackResistance, item.mass);
                    })
                    .Aggregate((resistiveForce, cumulatedResistiveForce) => resistiveForce + cumulatedResistiveForce);

            return leaderForce + trainsetResistiveForce;
        }

        /// <summary>
        /// Převod odporu na sílu. Síla se dá určit jako součin traťového odporu,
        /// gravitačního zrychlení a hmotnosti vozidla.
        /// </summary>
        /// <param name="resistance">Odpor v permilích.</param>
        /// <param name="mass">Hmotnost tělesa v tunách.</param>
        /// <returns>Síla v kN.</returns>
        private float resistanceToForce(float resistance, float mass) =>
            resistance * ((mass * Constants.StandardGravityAcceleration) / 1000);

        /// <summary>
        /// Přepočet síly na odpor.
        /// </summary>
        /// <param name="force">Síla na dráze v kN.</param>
        /// <param name="mass">Hmotnost tělesa v tunách.</param>
        /// <returns>Traťový odpor v permilích.</returns>
        private float forceToResistance(float force, float mass) =>
            force / ((mass * Constants.StandardGravityAcceleration) / 1000);

        /// <summary>
        /// Metoda, která zkontroluje, jestli předaná poloha je na dráze daného traťového úseku.
        /// </summary>
        /// <param name="position">Poloha pro zkontrolování, obvykle reprezentována polohou bodu.</param>
        /// <returns>True, pokud <paramref name="position"/> je na dráze. False, pokud není.</returns>
        public bool CheckPosition(float position) =>
            position <= distance.Last() && position >= distance.First();

        /// <summary>
        /// Metoda porovná 2 vzdálenosti podle daného směru. 
        /// Může se použít na porovnání polohy 2 bodů na traťovém úseku.
        /// </summary>
        /// <param name="leftPosition">Reprezentace polohy prvního bodu.</param>
        /// <param name="rightPosition">Reprezentace polohy druhého bodu.</param>
        /// <param name="direction">Směru pohybu. Pokud <c>rising</c>, metoda vrátí porovnání 
        /// <paramref name="leftPosition"/> a <paramref name="rightPosition"/>.
        /// Pokud <c>falling</c>, metoda vrátí porovnání <paramref name="rightPosition"/> a <paramref name="leftPosition"/>.</param>
        /// <returns><paramref name="leftPosition"/> a <paramref name="rightPosition"/> vzhledem na <paramref name="direction"/>.</returns>
        public static int CompareDistancesByDirection(float leftPosition, float rightPosition, TrackDirection direction)
        {
            switch (direction)
            {
                case TrackDirection.rising:
                    return leftPosition.CompareTo(rightPosition);
                case TrackDirection.falling:
                    return rightPosition.CompareTo(leftPosition);
                default:
                    throw new ArgumentException("nebyl vybrán směr pohybu soupravy", nameof(direction));
            }
        }

        /// <summary>
        /// Přičte offset dané poloze podle směru pohybu.
        /// </summary>
        /// <param name="position">Počáteční poloha.</param>
        /// <param name="offset">Změna polohy.</param>
        /// <param name="direction">Směr pohyby.</param>
        /// <returns>Nová poloha.</returns>
        public static float AddOffset(float position, float offset, TrackDirection direction)
        {
            // Any direction other than rising, including none, subtracts the offset.
            return position + (direction == TrackDirection.rising ? offset : -offset);
        }

        /// <summary>
        /// Metoda, která určuje, v jakém směru se pohybují body. Oba body musí ležet na tomto
        /// traťovém úseku. Pokud <paramref name="beginPoint"/> leží před <paramref name="endPoint"/>,
        /// je směr stoupající. Pokud <paramref name="endPoint"/> leží před <paramref name="beginPoint"/>,
        /// je směr klesající. Při shodné poloze není směr určen.
        /// </summary>
        /// <returns>Směr pohybu.</returns>
        /// <param name="beginPoint">První bod na traťovém úseku.</param>
        /// <param name="endPoint">Druhý bod, jehož polohu je třeba porovnat.</param>
        /// <exception cref="InvalidOperationException">Pokud <paramref name="beginPoint"/> a <paramref name="endPoint"/> neleží 
        /// na tomto traťovém úseku.</exception>
        public TrackDirection GetDirectionChecked(IPointOnLineSection beginPoint, IPointOnLineSection endPoint)
        {
            if (!CheckPosition(beginPoint.Position) || !CheckPosition(endPoint.Position))
                throw new InvalidOperationException("body neleží na stejném traťovém úseku");

            // For example, a begin point at 100 and an end point at 250 give -1, which means
            // rising.
            switch (Math.Sign(beginPoint.Position.CompareTo(endPoint.Position)))
            {
                case -1:
                    return TrackDirection.rising;
                case 1:
                    return TrackDirection.falling;
                default:
                    return TrackDirection.none;
            }
        }

        /// <summary>
        /// Vrací hmotnosti a polohy vozidel soupravy, která leží na tomto traťovém úseku.
        /// </summary>
        /// <returns>Seznam hmotností vozidel v tunách s jejich polohami.</returns>
        /// <param name="train">Souprava pohybující se po trati.</param>
        private IList<(float mass, float position)> getRelevantVehicleMasses(IMovingTrainFrame train)
        {
            // Each vehicle is placed behind the train position by the summed length of all
            // vehicles ahead of it; for lengths 20, 15 and 15 the offsets are 0, 20 and 35.
            return train.Train.Trainset
                .Select((vehicle, index) =>
                {
                    float offset = 0;
                    // Aggregate without a seed needs at least one element, so the first vehicle is
                    // given an offset of zero directly.
                    if (index > 0)
                        offset = train.Train.Trainset
                        .Take(index)
                        .Select(x => x.Length)
                        .Aggregate((left, right) => left + right);

                    var position = train.Position;
                    switch (train.Direction)
                    {
                        // A train with no direction is treated as rising, so its vehicles trail
                        // toward lower positions.
                        case TrackDirection.none:
                        case TrackDirection.rising:
                            position -= offset;
                            break;
                        case TrackDirection.falling:
                            position += offset;
                            break;
                    }

                    return (vehicle.Mass, position);
                })
                .Where(x => CheckPosition(x.position))
                .ToList();
        }

        /// <summary>
        /// Výpočet traťových odporů pro oba směry pohybu a jejich uložení do <see cref="trackResistance"/>.
        /// Odpor zahrnuje stoupání, odpor z oblouků a odpor tunelu.
        /// </summary>
        private void computeTrackResistances()
        {
            List<TrackDirection> directions = new List<TrackDirection>() { TrackDirection.rising, TrackDirection.falling };
            //Parallel calculations of track resistances for both directions
            trackResistance = directions.AsParallel().AsOrdered()
                .Select(direction => (direction, computeTrackResistance(direction)))
                .ToDictionary(resistances => resistances.direction, resistances => resistances.Item2 as IReadOnlyList<float>);
        }
        /// <summary>
        ///Výpočet traťových odporů pro jeden vybraný směr pohybu.
        /// </summary>
        /// <param name="direction">Výčet definující směr pohybu mezi <c>rising</c>, <c>falling</c>.</param>
        /// <returns>Traťové odpory v permilích pro jeden směr pohybu.</returns>
        protected virtual IList<float> computeTrackResistance(TrackDirection direction)
        {
            // Tunnels are paired with their row index so the track count can be read from the same
            // row.
            var indexedTunnels = this.tunnel.AsParallel().AsOrdered()
                .Select((tunnel, index) => (tunnel, index));
            return gradient.AsParallel().AsOrdered()
                .Select(grad =>
                {
                    // Gradient changes sign when the section is run in the falling direction,
                    // while curve and tunnel resistance do not depend on direction.
                    switch (direction)
                    {
                        case TrackDirection.rising:
                            return grad;
                        case TrackDirection.falling:
                            return -grad;
                        default:
                            throw new ArgumentException("nebyl vybrán směr pohybu soupravy", nameof(direction));
                    }
                })
                .Zip(radius.AsParallel().AsOrdered(), (grad, radius) => grad + ReduceCurveToResistance(radius))
                .Zip(indexedTunnels, (grad, indexedTunnel) => grad + (indexedTunnel.tunnel ? ReduceTunnelToResistance(tracksCount[indexedTunnel.index]) : 0))
                .ToList();
        }


        /// <summary>
        /// Metoda vypočítá traťový odpor v promilích z poloměru oblouku
        /// podle vzorce 650 / (R - 55). Pro nulový poloměr je odpor nulový.
        /// </summary>
        /// <returns>Odpor z oblouku v promilích.</returns>
        /// <param name="radius">Poloměr oblouku.</param>
        protected virtual float ReduceCurveToResistance(float radius)
        {
            // A radius of zero stands for straight track; the sign of a nonzero radius is ignored,
            // so R = 355 gives 650/300, about 2.17‰.
            if (radius == 0)
                return 0;
            else
                return 650 / (Math.Abs(radius) - 55);
        }

        /// <summary>
        /// Výpočet odporu v důsledku zakřivení pomocí alternativního vzorce.
        /// </summary>
        /// <returns>Odpor jako důsledek zakřivení v permilích.</returns>
        /// <param name="radius">Poloměr oblouku.</param>
        /// <param name="trackGauge">Rozchod koleje v metrech.</param>
        /// <param name="bogiePitch">Rozvor podvozku v metrech.</param>
        /// <param name="adhesiveFrictionFactor">Součinitel adheze, výchozí hodnota je 200.</param>
        protected virtual float ReduceCurveToResistance(float radius, float trackGauge, float bogiePitch, float adhesiveFrictionFactor = defaultAdhesiveFrictionFactor)
        {
            // For example, factor 200, gauge 1.435, pitch 2.5 and R 500 give about 0.62‰.
            if (radius == 0)
                return 0;
            else
                return (adhesiveFrictionFactor * (trackGauge + (float)Math.Sqrt((Math.Pow(bogiePitch, 2) + Math.Pow(trackGauge, 2))))) / (2 * Math.Abs(radius));
        }

        /// <summary>
        /// Výpočet odporu v tunelu. 
        /// </summary>
        /// <returns>Odpor v promilích v tunelu.</returns>
        /// <param name="tracksCount">Počet kolejí v tunelu.</param>
        protected virtual float ReduceTunnelToResistance(int tracksCount)
        {
            // For example, a single-track tunnel adds 2‰ and a double-track tunnel adds 1‰; a
            // track count of zero gives infinity in float arithmetic.
            return 2f / tracksCount;
        }

        /// <summary>
        /// Metoda, která vypočítá předepsaný rychlostní profil. Výsledek se uloží do <see cref="SpeedProfile"/>.
        /// </summary>
        private void computeMaxSpeedProfile()
        {
            // The profile keeps only the rows where the allowed speed changes, together with the
            // position at which each change happens.
            var indexOfSpeedBorders = Utils.GetIndicesOfAdjacentChanges(speed).ToList();
            var speedBorders = Utils.GetItems(speed, indexOfSpeedBorders);
            var distanceBorders = Utils.GetItems(distance, indexOfSpeedBorders);

            SpeedProfile = speedBorders.AsParallel().AsOrdered()
                .Zip(distanceBorders.AsParallel().AsOrdered(), (speed, distance) => new SpeedPoint(distance, speed))
                .ToList();
        }

        /// <summary>
        /// Metoda, která ověřuje, jestli dva <see cref="ILineSection"></see> jsou ekvivalentní. 
        /// </summary>
        /// <param name="other">Jiný <see cref="ILineSection"/> pro porovnání.</param>
        /// <returns><c>True</c>, pokud <paramref name="other"/> je ekvivalentní. <c>False</c>, pokud není.</returns>
        public bool Equals(ILineSection other)
        {
            // Two sections are treated as equal when their start and end positions match, whatever
            // data lies between them.
            return Begin.Position == other.Begin.Position &&
                End.Position == other.End.Position;
        }

        private const float defaultAdhesiveFrictionFactor = 200f;
        /// <summary>
        /// Traťové odpory pro jednotlivé směry <see cref="TrackDirection"/>.
        /// </summary>
        protected Dictionary<TrackDirection, IReadOnlyList<float>> trackResistance;

        /// <summary>
        /// These labels are the CSV column headers and must match the file exactly, including the
        /// Czech diacritics.
        /// </summary>
        protected static readonly Dictionary<Enum, string> fieldsAndLabels = new Dictionary<Enum, string>
        {
            { TrackFields.distance, "poloha" },
            { TrackFields.gradient, "stoupání" },
            { TrackFields.halt, "zastávka" },
            { TrackFields.radius, "poloměr" },
            { TrackFields.tracksCount, "počet kolejí" },
            { TrackFields.speed, "rychlost" },
            { TrackFields.tunnel, "tunel" },
        };
    }
}
