using System;

namespace dip
{
    public interface ITrainFrame : ISpeedPoint
    {
        /// <summary>
        /// Sign of motion replaces this property: a plus value means rising and a minus value means
        /// falling.
        /// </summary>
        [Obsolete("Direction is obsolete. Plus means rising, minus means falling.")]
        TrackDirection Direction { get; }

        /// <summary>
        /// The train container.
        /// </summary>
        Train Train { get; }

        /// <summary>
        /// Gets the current section.
        /// </summary>
        ILineSection Line { get; }
    }
}
