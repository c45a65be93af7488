using Galmeria.Common.ValueObjects.Common;

namespace VtkCLI.Decimation
{
    /// <summary>
    /// Implementation of:
    ///  M. Garland and P. Heckbert,
    ///  SIGGRAPH '97 Proceedings, pp. 209-216,
    /// with modifications for absolute quadric error option,
    /// preserving of boundary vertices
    /// and checking flipping of faces during decimation process.
    /// </summary>
    public sealed class MeshDecimation
    {
        /// <summary>
        /// Selects how per-step area error is accumulated against the total-area limit; the numeric
        /// values are fixed and match their declaration order.
        /// </summary>
        public enum AreaErrorAccumulation
        {
            Absolute = 0,
            Signed = 1,
            None = 2,
        }

        public MeshDecimation(double fractionOfCellsToDecimate, double maxRelativeChangingOfTotalArea,
            AreaErrorAccumulation areaErrorAccumulationType)
        {
            // Bounds are 0.0 to 1.0; a value outside them throws before any field is set, so a
            // constructed instance always holds in-range settings.
            Guard.ThrowIf.Argument.OutOfRange(fractionOfCellsToDecimate, 0.0, 1.0, nameof(fractionOfCellsToDecimate));
            // Same 0.0 to 1.0 rule; 0.1 allows the total surface area to change by at most a tenth
            // of the input area.
            Guard.ThrowIf.Argument.OutOfRange(maxRelativeChangingOfTotalArea, 0.0, 1.0, nameof(maxRelativeChangingOfTotalArea));

            _fractionOfCellsToDecimate = fractionOfCellsToDecimate;
            _maxRelativeChangingOfTotalArea = maxRelativeChangingOfTotalArea;
            // The enum value is stored without a range check, so a cast integer outside the
            // declared members is kept as is.
            _areaErrorAccumulationType = areaErrorAccumulationType;
        }

        public double FractionOfCellsToDecimate => _fractionOfCellsToDecimate;

        public double MaxRelativeChangingOfTotalArea => _maxRelativeChangingOfTotalArea;

        /// <summary>
        /// Decimates a triangle mesh with these settings; the input mesh is not changed.
        /// </summary>
        public DecimationResult Decimate(Primitives.Mesh mesh)
        {
            Guard.ThrowIf.Argument.IsNull(mesh, nameof(mesh));
            return new QuadricDecimation(mesh, _fractionOfCellsToDecimate, _maxRelativeChangingOfTotalArea,
                _areaErrorAccumulationType).Run();
        }

        private double _fractionOfCellsToDecimate;
        private double _maxRelativeChangingOfTotalArea;
        private AreaErrorAccumulation _areaErrorAccumulationType;
    }
}
