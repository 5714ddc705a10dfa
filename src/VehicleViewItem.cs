/*
 * A list-view row labelled with a vehicle's name that keeps the Vehicle for later lookup.
 */
using System.Windows.Forms;
using SpiceSharp.Components;

namespace dip
{
    internal class VehicleViewItem : ListViewItem
    {
        public VehicleViewItem(Vehicle vehicle) : base(vehicle.Name)
        {
            Vehicle = vehicle;
        }

        public Vehicle Vehicle { get; }
    }
}
