/*
 * Steps through one day from Constants.BeginTime, one second at a time. At each second, it
 * collects the frames that the train managers return and solves the line section for those trains.
 * It then appends summary rows to CSV files in the output folder. Seconds with no train frame
 * write nothing. Writes are rounds held in writeInProgress: each round waits for the one before
 * it, and the final round is awaited before SimulateAsync ends. Progress is reported as a whole
 * percent of the day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace dip
{
    class ElectrifiedLineSectionSimulator<T> :
        IElectrifiedLineSectionSimulator<T> where T : struct, IFormattable, IEquatable<T> {
        private List<IElectricTrainManager<T>> trainManagers;
        private IElectrifiedLineSection<T> lineSection;
        private Task writeInProgress;
        private string outputFolder;

        public ElectrifiedLineSectionSimulator(List<IElectricTrainManager<T>> trainManagers, string outputFolder) {
            this.trainManagers = trainManagers;
            // The first manager's line section is used for every manager, and an empty list makes
            // First throw.
            this.lineSection = trainManagers.First().LineSection;
            this.outputFolder = outputFolder;
        }

        private async Task<IElectrifiedLineSectionFrame<T>>
            ComputeAsync(List<IElectricTrainFrame<T>> trainFrames) {
            ElectrifiedLineSectionFrame<T> lineSectionFrame = new ElectrifiedLineSectionFrame<T>(this.lineSection, trainFrames);
            await lineSectionFrame.ComputeAsync();
            return lineSectionFrame;
        }

        /// <summary>
        /// Solves the frame but discards it, so nothing is written.
        /// </summary>
        private async Task ComputeNoRecuperation(List<IElectricTrainFrame<T>> trainFrames) {
            ElectrifiedLineSectionFrame<T> lineSectionFrame = new ElectrifiedLineSectionFrame<T>(this.lineSection, trainFrames);
            await lineSectionFrame.ComputeNoRecuperationAsync();
        }

        public async Task SimulateAsync(IProgress<int> progress) {
            DateTime time = Constants.BeginTime;
            List<IElectricTrainFrame<T>> trainFrames = new List<IElectricTrainFrame<T>>();
            var indexedManagers = this.trainManagers.Select((manager, index) => (manager, index));
            // 86,400 one-second steps cover the day.
            while (time < Constants.BeginTime.AddDays(1)) {
                // The lists stay parallel, so trainFrames[i] came from manager
                // indicesOfManagers[i].
                var indicesOfManagers = new List<int>(); // pro každé vlakové čelo si pamatuju, který manažer ho vytvořil
                trainFrames.Clear();
                foreach ((IElectricTrainManager<T> manager, int index) in indexedManagers) {
                    // A null frame means that manager has no train on the line at this time.
                    IElectricTrainFrame<T> trainFrame = manager.GetFrame(time);
                    if (trainFrame != null) {
                        trainFrames.Add(trainFrame);
                        indicesOfManagers.Add(index);
                    }
                }
                if (trainFrames.Count != 0) {
                    IElectrifiedLineSectionFrame<T> lineSectionFrame = await this.ComputeAsync(trainFrames);
                    // Rows go out in this order: trains, then stationary devices, then the line
                    // section's losses.
                    List<ISummarizable<T>> summarizables = trainFrames.Cast<ISummarizable<T>>()
                        .Concat(this.lineSection.StationaryDevices).ToList();
                    summarizables.Add(lineSectionFrame);
                    await this.writeSummariesAsync(summarizables, time);
                }
                time = time.AddSeconds(1);
                // The value is the share of the day elapsed after the step: for example, noon
                // gives 43,200 / 86,400 × 100 = 50, and the last step gives 100.
                progress?.Report((int)(((time.Ticks - Constants.BeginTime.Ticks) /
                    (float)(Constants.BeginTime.AddDays(1).Ticks - Constants.BeginTime.Ticks)) * 100));
            }
            // The last write round is awaited before returning; its rows are already written, as
            // writeSummariesAsync awaits each one.
            if (this.writeInProgress != null) {
                await this.writeInProgress;
            }
        }

        private async Task writeSummariesAsync(List<ISummarizable<T>> summarizables, DateTime time) {
            if(this.writeInProgress != null) {
                // Keeps rounds in order, so a second's rows are not written before the previous
                // second's rows.
                await this.writeInProgress;
            }
            List<Task> tasks = new List<Task>(summarizables.Count);
            foreach (ISummarizable<T> summarizable in summarizables) {
                ISummary<T> summary = summarizable.GetSummary(time);
                // Several summarizables with the same File name append to one file.
                string filename = Path.Combine(this.outputFolder, summarizable.File);
                // Each row reopens and closes its file; a file left from an earlier run is
                // appended to without a new header.
                if (File.Exists(filename)) {
                    using (StreamWriter file = new StreamWriter(
                    File.Open(filename, FileMode.Append, FileAccess.Write, FileShare.Read))) {
                        await file.WriteLineAsync(summary.ToString());
                    }
                } else {
                    using (StreamWriter writer = new StreamWriter(
                    File.Open(filename, FileMode.CreateNew, FileAccess.Write, FileShare.Read))) {
                        // The header row is written only when the file is created, using the
                        // current culture's list separator between labels.
                        await writer.WriteLineAsync(string.Join(
                            System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator,
                            summarizable.Labels));
                        await writer.WriteLineAsync(summary.ToString());
                    }
                }
            }
            // Each row is awaited before its file is closed, so the stored round holds no
            // pending write.
            this.writeInProgress = Task.WhenAll(tasks);
        }
    }
}
