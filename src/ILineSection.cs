using System;
using System.Collections.Generic;

namespace dip
{
    /// <summary>
    /// Selects which column of track data the line section indexer returns for a given distance.
    /// </summary>
    public enum TrackFields
    {
        /// <summary>
        /// Indexer results are typed as object, so callers must cast according to the field they
        /// ask for.
        /// </summary>
        distance, speed, gradient, radius, halt, tracksCount, tunnel
    }

    /// <summary>
    /// Direction of travel along the line, as returned by GetDirectionChecked.
    /// </summary>
    public enum TrackDirection
    {
        /// <summary>
        /// none is a valid value, so callers cannot assume motion is always rising or falling.
        /// </summary>
        none,
        rising,
        falling
    }

    /// <summary>
    /// Equality between sections is part of the contract, so implementations must define what makes
    /// two sections the same.
    /// </summary>
    public interface ILineSection : IEquatable<ILineSection>
    {
        /// <summary>
        /// Gets the value of the specified field at the specified distance.
        /// </summary>
        object this[TrackFields field, float distance] { get; }
        /// <summary>
        /// Gets the speed profile of the line section.
        /// </summary>
        IReadOnlyList<ISpeedPoint> SpeedProfile { get; }
        /// <summary>
        /// Gets the stops on this line section.
        /// </summary>
        List<Stop> Stops { get; }
        /// <summary>
        /// Gets the entry point for this line section.
        /// </summary>
        ISpeedPoint Begin { get; }
        /// <summary>
        /// Gets the exit point for this line section.
        /// </summary>
        ISpeedPoint End { get; }

        /// <summary>
        /// Gets whether a particular position exists on the line.
        /// </summary>
        /// <param name="position">The current position.</param>
        /// <returns></returns>
        bool CheckPosition(float position);

        /// <summary>
        /// Computes the static resistive force along the line section.
        /// </summary>
        /// <param name="train">The train.</param>
        float ComputeStaticResistiveForce(IMovingTrainFrame train);
        
        /// <summary>
        /// Gets checked track direction of motion according to the specified beginning and ending points.
        /// </summary>
        /// <param name="beginPoint">Line section entry point.</param>
        /// <param name="endPoint">Line section exit point.</param>
        /// <returns>
        /// The direction of motion.
        /// </returns>
        TrackDirection GetDirectionChecked(IPointOnLineSection beginPoint, IPointOnLineSection endPoint);
    }
}
