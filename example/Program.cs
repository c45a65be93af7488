/*
 * Builds an 11×11 grid curved as a parabola along x and splits each square into two triangles. It
 * then asks MeshDecimation to remove half of the 200 triangles with at most a tenth of the area
 * changed, and prints the counts and ratios returned.
 */
using System;
using System.Collections.Generic;
using Galmeria.Common.ValueObjects;
using VtkCLI.Decimation;

// A 10×10 grid of squares on a gently curved surface, two triangles a square.
var vertices = new List<Position3D>();
var indices = new List<int>();
for (int y = 0; y <= 10; y++)
{
    for (int x = 0; x <= 10; x++)
    {
        vertices.Add(new Position3D(x, y, 0.01 * (x - 5) * (x - 5)));
        if (x < 10 && y < 10)
        {
            int i = y * 11 + x;
            // i + 1 is to the right, i + 11 above and i + 12 diagonal, so both triangles share the
            // diagonal from i to i + 12.
            indices.AddRange(new[] { i, i + 1, i + 12, i, i + 12, i + 11 });
        }
    }
}

var decimation = new MeshDecimation(0.5, 0.1, MeshDecimation.AreaErrorAccumulation.Absolute);
DecimationResult result = decimation.Decimate(new Primitives.Mesh(vertices, indices));
Console.WriteLine($"Input triangles: {indices.Count / 3}");
Console.WriteLine($"Output triangles: {result.DecimatedMesh.Indices.Count / 3}");
Console.WriteLine($"Actual fraction of decimated cells: {result.ActualFractionOfDecimatedCells}");
Console.WriteLine($"Actual relative changing of total area: {result.ActualRelativeChangingOfTotalArea}");
