/*
 * Reads a delimited text file line by line, splitting each line at the current culture's list
 * separator. The requested labels are matched against a header line to find their column indices,
 * and the cells at those indices are then taken from each following row. Every method reads from
 * the stream's current position, so a second call starts where the previous one stopped and treats
 * the next line as its header. Dispose closes the underlying stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace dip
{
    class CsvFileReader : IDisposable
    {
        private StreamReader reader;
        private string file;

        public void Dispose()
        {
            reader.Dispose();
        }

        /// <summary>
        /// The separator depends on the culture, for example "," under en-US and ";" under cs-CZ.
        /// </summary>
        private readonly string[] separators = {CultureInfo.CurrentCulture.TextInfo.ListSeparator};

        public CsvFileReader(string file)
        {
            this.file = file;
            // Encoding.Default depends on the platform and runtime.
            reader = new StreamReader(File.OpenRead(file), Encoding.Default);
        }

        /// <summary>
        /// Calls the action once per requested field for every data row, in dictionary order.
        /// </summary>
        public void LoadFromCsvFile(IDictionary<Enum, string> dictionary, Action<Enum, string> action)
        {
            var labelIndices = makeLabelIndices(dictionary);
            while(!reader.EndOfStream)
            {
                var line = readAndSplit();
                foreach (var fieldAndIndex in labelIndices)
                {
                    // A row with fewer cells than the largest required index throws
                    // IndexOutOfRangeException.
                    action(fieldAndIndex.Key, line[fieldAndIndex.Value]);
                }
            }
        }

        /// <summary>
        /// Returns one dictionary per data row, keyed by field; empty cells are kept as empty
        /// strings.
        /// </summary>
        public IList<IDictionary<Enum, string>> GetLines(IDictionary<Enum, string> dictionary)
        {
            var labelIndices = makeLabelIndices(dictionary);
            IList<IDictionary<Enum, string>> lines = new List<IDictionary<Enum, string>>();
            while (!reader.EndOfStream)
            {
                var line = readAndSplit();
                var values = new Dictionary<Enum, string>();
                foreach (var fieldAndIndex in labelIndices)
                {
                    values.Add(fieldAndIndex.Key, line[fieldAndIndex.Value]);
                }
                lines.Add(values);
            }
            return lines;
        }

        /// <summary>
        /// Empty entries are kept so that column positions stay aligned. At end of stream ReadLine
        /// returns null and Split throws, which the loops avoid by checking EndOfStream first.
        /// </summary>
        private string[] readAndSplit()
            => reader.ReadLine().Split(separators, StringSplitOptions.None);

        /// <summary>
        /// Reads one line as a header and returns the value in the same column of the next line.
        /// First throws InvalidOperationException when the label is absent.
        /// </summary>
        public string GetFirstValueUnderLabel(string label)
        {
            var labelIndex = readAndSplit().Select((s, index) => (s, index))
                .First(s => label == s.s).index;
            return readAndSplit().ElementAt(labelIndex);
        }


        /// <summary>
        /// Consumes the header line. For example, fields {position→"poloha", Sn→"Sn"} against the
        /// header "Sn;x;poloha" give position→2 and Sn→0.
        /// </summary>
        private IDictionary<Enum, int> makeLabelIndices(IDictionary<Enum, string> fieldsAndLabels)
        {
            var headerLabels = readAndSplit();
            // A label that appears twice in the header produces two pairs for one key, and
            // ToDictionary then throws ArgumentException.
            var indices = fieldsAndLabels.Join(headerLabels.Select((label, index) => (label, index)),
                fieldAndLabel => fieldAndLabel.Value,
                labelAndIndex => labelAndIndex.label,
                (fieldAndLabel, labelAndIndex) => (fieldAndLabel.Key, labelAndIndex.index))
                .ToDictionary(fieldAndIndex => fieldAndIndex.Key, fieldAndIndex => fieldAndIndex.index);
            // A smaller count means that at least one requested label is missing from the header.
            if (indices.Count != fieldsAndLabels.Count)
            {
                throw new IOException($"soubor {file} neobsahuje požadované položky záhlaví");
            }

            return indices;
        }
    }
}
