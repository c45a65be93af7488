using Galmeria.Common.ValueObjects.Common;

namespace VtkCLI.Decimation
{
    /// <summary>
    /// Decimation result.
    /// </summary>
    public sealed class DecimationResult
    {
        /// <summary>
        /// Fractions are stored as given, with no range check, unlike the settings in
        /// MeshDecimation.
        /// </summary>
        public DecimationResult(double actualFractionOfDecimatedCells, double actualRelativeChangingOfTotalArea,
            Primitives.Mesh decimatedMesh)
        {
            _actualFractionOfDecimatedCells = actualFractionOfDecimatedCells;
            _actualRelativeChangingOfTotalArea = actualRelativeChangingOfTotalArea;
            _decimatedMesh = decimatedMesh;

            // The null check runs after the fields are assigned, but a null mesh still throws, so
            // no result with a null mesh escapes the constructor.
            Guard.ThrowIf.Argument.IsNull(decimatedMesh, nameof(decimatedMesh));
        }

        /// <summary>
        /// Actual fraction of decimated mesh cells relative to the input mesh.
        /// </summary>
        public double ActualFractionOfDecimatedCells => _actualFractionOfDecimatedCells;

        /// <summary>
        /// Actual relative changing of the total area of the decimated mesh with regard to the input mesh.
        /// </summary>
        public double ActualRelativeChangingOfTotalArea => _actualRelativeChangingOfTotalArea;

        /// <summary>
        /// Decimated mesh.
        /// </summary>
        public Primitives.Mesh DecimatedMesh => _decimatedMesh;

        private double _actualFractionOfDecimatedCells;
        private double _actualRelativeChangingOfTotalArea;
        private Primitives.Mesh _decimatedMesh;
    }
}
