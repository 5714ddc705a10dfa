using System;

namespace dip
{
    /// <summary>
    /// A train state at one moment, which can be turned into accelerating, braking, constant-speed
    /// or stopped forms.
    /// </summary>
    public interface IMovingTrainFrame : ITrainFrame, ISpeedPoint
    {
        /// <summary>
        /// Gets the train frame as the accelerating train frame.
        /// </summary>
        IAcceleratingTrainFrame GetAccelerating();
        /// <summary>
        /// Gets the train frame as the braking train frame.
        /// </summary>
        IBrakingTrainFrame GetBraking();
        /// <summary>
        /// Gets the train frame as the constant speed train frame.
        /// </summary>
        IMovingTrainFrame GetConst();
        /// <summary>
        /// Creates next frame with the same speed.
        /// </summary>
        IMovingTrainFrame CreateNextFrame();
        /// <summary>
        /// Gets the train frame as the drifting train frame.
        /// </summary>
        IDriftingTrainFrame GetStopped();

        /// <summary>
        /// The constraint matches ISummarizable and ISummary, so the electrical view can produce
        /// summaries of the same numeric type.
        /// </summary>
        IElectrical<T> ToElectrical<T>(string name) where T : struct, IEquatable<T>, IFormattable;
        /// <summary>
        /// Sets the train speed.
        /// </summary>
        void SetSpeed(float speed);
        /// <summary>
        /// Sets the train position.
        /// </summary>
        void SetPosition(float position);
    }
}
