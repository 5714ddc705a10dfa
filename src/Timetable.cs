/*
 * Builds a train's schedule over one line section and tells which frame the train is in at a given
 * time. The constructor takes the layovers and the start time from a LayoverManager. Compute then
 * chains fastest runs between stops with standing periods at them, counting one frame per second
 * and storing each run and stay with its start time. GetFrame looks a time up in those two lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dip
{
    public class Timetable
    {
        private DateTime beginTime;
        private IMovingTrainFrame beginFrame;
        private ISpeedPoint endPoint;
        private TrackDirection direction;
        private List<Layover> layovers;

        /// <summary>
        /// Each moving run with the time of its first frame. Frame i of a run belongs to beginsAt
        /// plus i seconds.
        /// </summary>
        private List<(List<IMovingTrainFrame> frames, DateTime beginsAt)> movingFrames =
            new List<(List<IMovingTrainFrame> frames, DateTime beginsAt)>();

        /// <summary>
        /// Each stay, with its first and last second both inclusive.
        /// </summary>
        private List<(IDriftingTrainFrame frame, DateTime beginsAt, DateTime endsAt)> stoppedFrames =
            new List<(IDriftingTrainFrame frame, DateTime, DateTime)>();

        private ILineSection line => beginFrame.Line;

        public Timetable(IMovingTrainFrame beginFrame, ISpeedPoint endPoint)
        {
            this.beginFrame = beginFrame;
            this.endPoint = endPoint;
            direction = line.GetDirectionChecked(beginFrame, endPoint);
            handleLayovers();
            Compute();
        }

        protected void handleLayovers()
        {
            var layoverManager = new LayoverManager(line, beginFrame, endPoint);
            layovers = layoverManager.Data;
            beginTime = layoverManager.BeginTime;
        }

        /// <summary>
        /// Each layover takes two passes. The first drives to the stop without advancing index, so
        /// the next pass expects the run to end at the stop; the second records the stay. A run's
        /// last frame is removed and carried on as the start of the next segment. Example: a
        /// 120-frame run from 08:00:00 keeps 119 frames and moves the time to 08:01:59, and a
        /// 30-second stay then covers 08:01:59 to 08:02:28.
        /// </summary>
        protected virtual void Compute()
        {
            stoppedFrames.Clear();
            movingFrames.Clear();
            var currentTime = beginTime;
            var frame = beginFrame;
            var index = 0;
            bool final = false;
            do
            {
                if (index <= layovers.Count - 1)
                {
                    var layover = layovers[index];
                    var stopPos = layover.Place.Position;
                    ///počítání rychlosti jízdy ke stanici
                    if (stopPos != frame.Position)
                    {
                        var point = new SpeedPoint(stopPos, 0f);
                        var sdMngr = new SpeedDiagramManager(frame, point);
                        // This local hides the field of the same name, which is reached through
                        // this.
                        var movingFrames = sdMngr.ComputeFastest();
                        frame = movingFrames.Last();
                        movingFrames.RemoveAt(movingFrames.Count - 1);
                        this.movingFrames.Add((movingFrames, currentTime));
                        currentTime = currentTime.AddSeconds(movingFrames.Count);
                    }
                    ///stojící na místě
                    else
                    {
                        var stoppedFrame = frame.GetStopped();
                        stoppedFrames.Add((stoppedFrame, currentTime, (currentTime + layover.Duration).AddSeconds(-1)));
                        currentTime = currentTime + layover.Duration;
                        frame = stoppedFrame;
                        index++;
                    }
                }
                ///počítání rychlosti jízdy po poslední zastávce
                else
                {
                    var sdMngr = new SpeedDiagramManager(frame, endPoint);
                    var movingFrames = sdMngr.ComputeFastest();
                    // A final run of one frame adds no time and is not stored.
                    if (movingFrames.Count > 1)
                    {
                        movingFrames.RemoveAt(movingFrames.Count - 1);
                        this.movingFrames.Add((movingFrames, currentTime));
                        currentTime = currentTime.AddSeconds(movingFrames.Count);
                    }
                    final = true;
                }
            } while (!final);
            // The whole schedule must end before one day after Constants.BeginTime.
            if (currentTime >= Constants.BeginTime.AddDays(1))
            {
                throw new InvalidOperationException("jízdní řád překračuje půlnoc");
            }
        }

        /// <summary>
        /// Finds a run that covers time, within the 500 ms tolerance, and indexes it by the whole
        /// seconds elapsed; otherwise it searches the stays. If neither matches, Find returns a
        /// default tuple, so the result is null. Example: a run from 08:00:00 asked for 08:00:05.3
        /// gives frame 5.
        /// </summary>
        public IMovingTrainFrame GetFrame(DateTime time)
        {
            (List<IMovingTrainFrame> frames, DateTime beginsAt) run = movingFrames.Find(ride =>
             {
                 var endTime = ride.beginsAt.AddSeconds((ride.frames.Count - 1));
                 return IsWithinRange(time, ride.beginsAt, endTime);
             });
            if (run.frames != null)
            {
                return run.frames[(int)(time - run.beginsAt).TotalSeconds];
            }
            var stop = stoppedFrames.Find(layover => IsWithinRange(time, layover.beginsAt, layover.endsAt));
            return stop.frame;
        }

        private static bool RoughlyEq(DateTime time, DateTime timeWithWindow)
        {
            // Example: 08:00:00.4 matches 08:00:00, but 08:00:00.6 does not.
            return Math.Abs((timeWithWindow - time).TotalMilliseconds) < 500;
        }

        private static bool IsWithinRange(DateTime time, DateTime first, DateTime last)
        {
            // Both ends are inclusive and widened by the 500 ms tolerance.
            return (RoughlyEq(time, first) || time > first) && (RoughlyEq(time, last) || time < last);
        }
    }
}
