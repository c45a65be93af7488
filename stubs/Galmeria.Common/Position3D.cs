// Stand-in for Position3D of the maker's common library (Galmeria.Common), which no registry
// serves: only the members this project calls.
namespace Galmeria.Common.ValueObjects
{
    /// <summary>
    /// A point in 3D space.
    /// </summary>
    public readonly struct Position3D
    {
        public Position3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
