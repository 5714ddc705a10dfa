/*
 * Computes the fastest run of a train from a starting frame to an end point on one line section,
 * as a list of frames. The constructor checks the positions and the direction, then caps the
 * line's speed profile at the train's top speed. ComputeFastest extends the diagram with
 * accelerating or constant-speed runs. Whenever the newest step passes a lower speed target, it
 * cuts the diagram back and inserts a braking run that meets that target. All position tests go
 * through the travel direction, so rising and falling travel share the same code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace dip
{
    internal class SpeedDiagramManager
    {
        private readonly IMovingTrainFrame beginFrame;
        private readonly ISpeedPoint endPoint;
        private readonly ILineSection line;
        private readonly TrackDirection direction;
        private readonly Train train;

        private readonly float beginPosition;
        private readonly float endPosition;
        /// <summary>
        /// The line profile with every speed capped at the train's maximum speed. It is built once
        /// in the constructor and read by every limit and target lookup.
        /// </summary>
        private IReadOnlyList<(float position, float speed)> modifiedSpeedProfile;

        /// <summary>
        /// </summary>
        /// <param name="beginFrame">
        /// Počáteční snímek vlaku, ze kterého se počítá jízda k bodu <paramref name="endPoint"/>.
        /// <para>
        /// Určuje i směr pohybu vlaku.
        /// </para>
        /// </param>
        /// <param name="endPoint">Konečný bod pohybu v úseku.</param>
        public SpeedDiagramManager(IMovingTrainFrame beginFrame, ISpeedPoint endPoint)
        {
            this.beginFrame = beginFrame;
            this.endPoint = endPoint;
            train = beginFrame.Train;
            line = beginFrame.Line;

            beginPosition = beginFrame.Position;
            endPosition = endPoint.Position;
            direction = beginFrame.Direction;

            // Throws before any computation if the end does not lie ahead of the start in the
            // frame's direction, or if either position is off the line.
            if (!checkBounds())
            {
                throw new InvalidOperationException("neodpovídají údaje o polohách nebo směru pohybu");
            }

            createModifiedSpeedProfile();
        }

        ///solution akcelerace
        private IList<IAcceleratingTrainFrame> computeAcceleration(IMovingTrainFrame beginFrame)
        {
            // Accelerates one frame at a time until the speed reaches the limit at the newest
            // position, or until the end is reached. A frame that lands off the line is kept and
            // returned at once without clamping. Example: with a limit of 20, frames at speeds 18
            // and then 21 end with a last frame clamped to 20.
            var frames = new List<IAcceleratingTrainFrame>();
            var frame = beginFrame.GetAccelerating();
            float speedLimit;

            do
            {
                frames.Add(frame);
                frame = (IAcceleratingTrainFrame)frame.CreateNextFrame();
                try
                {
                    // getSpeedLimit throws for a position outside the line, and that ends the
                    // acceleration.
                    speedLimit = getSpeedLimit(frame.Position);
                }
                catch (ArgumentOutOfRangeException)
                {
                    frames.Add(frame);
                    return frames;
                }
            } while (frame.Speed < speedLimit && compareDistancesByDirection(frame.Position, endPosition) < 0);
            // The loop adds each frame before stepping, so the frame that ended the loop is added
            // here.
            frames.Add(frame);
            // If the last frame overshot the limit, its speed is clamped to the limit.
            if (frames.Last().Speed > speedLimit)
            {
                frames.Last().SetSpeed(speedLimit);
            }

            return frames;
        }

        protected virtual void createModifiedSpeedProfile()
        {
            // AsOrdered keeps the profile order, which the First and Last lookups rely on.
            // Example: a profile speed of 30 with a top speed of 25 becomes 25.
            modifiedSpeedProfile = line.SpeedProfile.AsParallel().AsOrdered().Select(x =>
            {
                var maxSpeed = Math.Min(x.Speed, train.MaxSpeed);
                return (position: x.Position, speed: maxSpeed);
            }).ToList();
        }

        /// <summary>
        /// Returns the next speed change ahead of position, or endPoint when no change remains
        /// before it. Rising travel takes the first point beyond position, with that point's speed.
        /// Falling travel takes the last point below position, with the speed of the entry before
        /// it. Example with profile (0,20),(100,15),(200,30): from 150, rising travel gives
        /// (200,30) and falling travel gives (100,20).
        /// </summary>
        public ISpeedPoint getNextSpeedTarget(float position)
        {
            ISpeedPoint nextChange;
            switch (direction)
            {
                case TrackDirection.rising:
                    try
                    {
                        var change = modifiedSpeedProfile.First((speedChange => speedChange.position > position));
                        nextChange = new SpeedPoint(change.position, change.speed);
                    }
                    catch (InvalidOperationException)
                    {
                        // First throws when no point lies ahead, and null then makes the end point
                        // the target.
                        nextChange = null;
                    }

                    break;
                case TrackDirection.falling:
                    try
                    {
                        var item = modifiedSpeedProfile.Select((speedChange, index) => (speedChange: speedChange, index)).Last(speedChange => speedChange.speedChange.position < position);
                        // Index 0 has no earlier entry, so the point's own speed is used.
                        nextChange = new SpeedPoint(item.speedChange.position, modifiedSpeedProfile[item.index > 0 ? item.index - 1 : item.index].speed);
                    }
                    catch (InvalidOperationException)
                    {
                        nextChange = null;
                    }

                    break;
                case TrackDirection.none:
                    throw new InvalidOperationException("hledána změna rychlosti pro stojící vlak");
                default:
                    throw new InvalidOperationException("hledána změna rychlosti pro stojící vlak");
            }

            //funguje protože se TZ prochází od začátku
            if (nextChange == null || compareDistancesByDirection(nextChange.Position, endPoint.Position) >= 0)
            {
                // A change at or beyond the end point is ignored, so the end point limits every
                // segment.
                return endPoint;
            }

            return new SpeedPoint(nextChange.Position, nextChange.Speed);
        }

        /// <summary>
        /// Runs at the first frame's speed up to targetPoint. Each step builds the next frame,
        /// chooses its kind again with GetConst and resets its speed, so only the position
        /// advances. At speed 0 there is no stepping: the result is the starting frame plus a
        /// drifting copy placed at the target.
        /// </summary>
        private IList<IMovingTrainFrame> computeConstSection(IMovingTrainFrame firstFrame, ISpeedPoint targetPoint)
        {
            float speed = firstFrame.Speed;
            var frames = new List<IMovingTrainFrame>();
            var frame = firstFrame.GetConst();
            if (0f == speed)
            {
                frames.Add(frame);
                frames.Add(new DriftingTrainFrame(frame) { Position = targetPoint.Position });
            }
            else
            {
                do
                {
                    frames.Add(frame);
                    frame = frame.CreateNextFrame().GetConst();
                    frame.SetSpeed(speed);
                } while (compareDistancesByDirection(frame.Position, targetPoint.Position) < 0);

                frames.Add(frame);
            }
            return frames;
        }

        /// <summary>
        /// Finds where braking must start so the train reaches targetPoint's speed no later than
        /// targetPoint. Candidates are taken from the newest frame backwards, but only while their
        /// speed is above the target speed. Each candidate is braked step by step, and the first
        /// one whose braking reaches the target speed at or before the target position becomes the
        /// braking point.
        /// </summary>
        private IList<IMovingTrainFrame> computeBraking(IReadOnlyCollection<IMovingTrainFrame> previousRunning, ISpeedPoint targetPoint)
        {
            IMovingTrainFrame brakingPoint;
            var targetSpeed = targetPoint.Speed;
            // PLINQ may evaluate the predicate for several candidates. Each run that reaches the
            // target speed is therefore stored here, and the chosen run is found later by its
            // first position.
            var brakingDiagrams = new ConcurrentBag<IEnumerable<IMovingTrainFrame>>();
            try
            {
                brakingPoint = previousRunning.AsParallel().AsOrdered().Reverse()
                                 .TakeWhile(frame => frame.Speed > targetSpeed)
                                 .Select(frame => frame.GetBraking())
                                 .First(frame =>
                                 {
                                     var frames = new List<IBrakingTrainFrame>();
                                     bool found;
                                     do
                                     {
                                         frames.Add(frame);
                                         frame = (IBrakingTrainFrame)frame.CreateNextFrame();
                                         found = frame.Speed <= targetSpeed;
                                         if (found)
                                         {
                                             frames.Add(frame);
                                             brakingDiagrams.Add(frames);
                                         }
                                     } while (!found && compareDistancesByDirection(frame.Position, targetPoint.Position) < 0);

                                     return found && compareDistancesByDirection(frame.Position, targetPoint.Position) <= 0;
                                 });
            }
            catch (InvalidOperationException e)
            {
                // First throws when no candidate brakes in time, including when no frame is faster
                // than the target.
                throw new InvalidOperationException("není možné zabrzdit v tomto úseku, vysoká počáteční rychlost", e);
            }

            var brakingDiagram = brakingDiagrams.First(frame => frame.First().Position == brakingPoint.Position).ToList();
            var lastFrame = brakingDiagram.Last();
            // The last braking step may end below the target speed, so its speed is set to the
            // target exactly.
            lastFrame.SetSpeed(targetSpeed);

            // If braking ends short of the point, a stop is moved onto the point. For a non-zero
            // target speed, the last frame is replaced by a constant run from it up to the point.
            if (compareDistancesByDirection(brakingDiagram.Last().Position, targetPoint.Position) < 0)
            {
                if (0f == targetPoint.Speed)
                {
                    lastFrame.SetPosition(targetPoint.Position);
                }
                else
                {
                    brakingDiagram.RemoveAt(brakingDiagram.Count - 1);
                    brakingDiagram.AddRange(computeConstSection(lastFrame, targetPoint));
                }
            }

            return brakingDiagram;
        }

        /// <summary>
        /// Each pass removes the newest frame and restarts from its state, so the next segment does
        /// not repeat it. The pass then accelerates when below the local limit, or runs at constant
        /// speed when at the limit. A crossed lower target after the pass triggers the cut-back and
        /// braking.
        /// </summary>
        public List<IMovingTrainFrame> ComputeFastest()
        {
            var speedDiagram = new List<IMovingTrainFrame>();
            IMovingTrainFrame frame = beginFrame;
            do
            {
                if (speedDiagram.Count > 1)
                {
                    speedDiagram.RemoveAt(speedDiagram.Count - 1);
                }

                var speedLimit = getSpeedLimit(frame.Position);
                if (frame.Speed < speedLimit)
                {
                    speedDiagram.AddRange(computeAcceleration(frame));
                }
                else if (frame.Speed == speedLimit)
                {
                    speedDiagram.AddRange(computeConstSection(frame, getNextSpeedTarget(frame.Position)));
                }

                IMovingTrainFrame beforeLastFrame;
                try
                {
                    // If the first pass starts above the limit, nothing is added, and Last on the
                    // empty list throws; that error is reported as a starting speed above the
                    // allowed one.
                    frame = speedDiagram.Last();
                    beforeLastFrame = speedDiagram[speedDiagram.Count - 2];
                }
                catch (InvalidOperationException)
                {
                    throw new InvalidOperationException("počáteční rychlost byla vyšší než maximální povolená");
                }

                // Example: frames at 95 with speed 15 and at 105, with the limit dropping to 10 at
                // 100, give the target (100,10). The frame at 105 is dropped, and braking is
                // computed to reach 10 by 100.
                var speedDrop = getSpeedDropTarget(beforeLastFrame, frame);
                if (speedDrop != null)
                {
                    speedDiagram.RemoveAt(speedDiagram.Count - 1);
                    var brakingDiagram = computeBraking(speedDiagram, speedDrop);
                    // The frames from the braking start onwards, matched by position, are replaced
                    // by the braking run.
                    var firstRemovedFrameIndex = speedDiagram.AsParallel().AsOrdered()
                                                             .Select((frm, index) => (frame: frm, index))
                                                             .First(x => x.frame.Position == brakingDiagram.First().Position)
                                                             .index;
                    speedDiagram.RemoveRange(firstRemovedFrameIndex, speedDiagram.Count - firstRemovedFrameIndex);
                    speedDiagram.AddRange(brakingDiagram);
                    frame = speedDiagram.Last();
                }
            } while (compareDistancesByDirection(frame.Position, endPosition) < 0);

            return speedDiagram;
        }

        /// <summary>
        /// Used during computing brakingPath and accelerations.
        /// </summary>
        private ISpeedPoint getSpeedDropTarget(IMovingTrainFrame firstFrame, IMovingTrainFrame lastFrame)
        {
            // Walks the targets from firstFrame while each lies at or before lastFrame, stopping
            // at the end point. It returns the first target with the lowest speed if that speed is
            // below firstFrame's, and null otherwise.
            ISpeedPoint point = firstFrame;
            var targets = new List<ISpeedPoint>();
            bool change;
            do
            {
                point = getNextSpeedTarget(point.Position);
                change = compareDistancesByDirection(lastFrame.Position, point.Position) >= 0;
                if (change)
                {
                    targets.Add(point);
                }
            } while (change && point.Position != endPoint.Position);

            if (targets.Count > 0)
            {
                var min = targets.Min(t => t.Speed);
                if (min < firstFrame.Speed)
                {
                    return targets.First(t => t.Speed == min);
                }
            }

            return null;
        }

        /// <summary>
        /// Rising travel uses the last point at or before position, and falling travel uses the
        /// last point strictly below it, which matches getNextSpeedTarget. Example with profile
        /// (0,20),(100,15): at 100, rising travel gives 15 and falling travel gives 20.
        /// </summary>
        protected float getSpeedLimit(float position)
        {
            if (!line.CheckPosition(position))
            {
                throw new ArgumentOutOfRangeException(nameof(position), "pozice je mimo úsek");
            }

            return modifiedSpeedProfile.Last(x => direction == TrackDirection.rising ? x.position <= position : x.position < position).speed;
        }

        protected virtual IMovingTrainFrame createDefaultFrame(float position, float speed)
        {
            return new DriftingTrainFrame(position, speed, direction, train, line);
        }

        #region check bounds

        protected bool checkBounds()
        {
            return checkDirections() && checkTrack();
        }

        /// <summary>
        /// Rising travel needs the end above the start, and falling travel needs it below. Equal
        /// positions and any other direction fail.
        /// </summary>
        private bool checkDirections()
        {
            switch (beginFrame.Direction)
            {
                case TrackDirection.rising:
                    if (endPosition > beginPosition)
                        return true;
                    break;
                case TrackDirection.falling:
                    if (endPosition < beginPosition)
                        return true;
                    break;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Zjistí jestli pozice jsou v úseku trati platného pro
        /// tuto třídu.
        /// </summary>
        /// <returns><code>true</code> jestli počáteční i koncová pozice leží v úseku trati, anebo false.</returns>
        private bool checkTrack()
        {
            return line.CheckPosition(beginPosition)
                && line.CheckPosition(endPosition);
        }
        #endregion

        /// <summary>
        /// Callers treat a negative result as the left position not yet reaching the right one in
        /// the travel direction.
        /// </summary>
        protected int compareDistancesByDirection(float leftPosition, float rightPosition)
        {
            return LineSection.CompareDistancesByDirection(leftPosition, rightPosition, direction);
        }
    }
}
