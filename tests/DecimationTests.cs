/*
 * Checks MeshDecimation's argument ranges and null checks. A flat grid must lose exactly half its
 * triangles while keeping its area and border vertices. On a closed sphere, the area limit under
 * Absolute accumulation must stop decimation earlier than None does. Sphere builds that mesh by
 * repeatedly splitting an octahedron's faces in four.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeria.Common.ValueObjects;
using Primitives;
using VtkCLI.Decimation;
using Xunit;

public class DecimationTests
{
    [Fact]
    public void ArgumentsAreChecked()
    {
        var empty = new Mesh(new Position3D[0], new int[0]);
        Assert.Throws<ArgumentNullException>(() => new Mesh(null, new int[0]));
        Assert.Throws<ArgumentNullException>(() => new Mesh(new Position3D[0], null));
        // Both fractions are valid from 0 to 1 inclusive: values just outside either end throw,
        // and the ends themselves are stored as given.
        Assert.Throws<ArgumentOutOfRangeException>(() => new MeshDecimation(-0.01, 0.5, MeshDecimation.AreaErrorAccumulation.Absolute));
        Assert.Throws<ArgumentOutOfRangeException>(() => new MeshDecimation(1.01, 0.5, MeshDecimation.AreaErrorAccumulation.Absolute));
        Assert.Throws<ArgumentOutOfRangeException>(() => new MeshDecimation(0.5, -0.01, MeshDecimation.AreaErrorAccumulation.Absolute));
        Assert.Throws<ArgumentOutOfRangeException>(() => new MeshDecimation(0.5, 1.01, MeshDecimation.AreaErrorAccumulation.Absolute));
        Assert.Equal(0.0, new MeshDecimation(0.0, 0.0, MeshDecimation.AreaErrorAccumulation.Absolute).FractionOfCellsToDecimate);
        Assert.Equal(1.0, new MeshDecimation(1.0, 1.0, MeshDecimation.AreaErrorAccumulation.Absolute).MaxRelativeChangingOfTotalArea);
        Assert.Throws<ArgumentNullException>(() => new DecimationResult(0.0, 0.0, null));
        Assert.Throws<ArgumentNullException>(() => new MeshDecimation(0.5, 0.5, MeshDecimation.AreaErrorAccumulation.None).Decimate(null));
    }

    [Fact]
    public void FlatGridLosesHalfItsTrianglesButNoAreaNorBoundary()
    {
        var vertices = new List<Position3D>();
        var indices = new List<int>();
        for (int y = 0; y <= 8; y++)
        {
            for (int x = 0; x <= 8; x++)
            {
                vertices.Add(new Position3D(x, y, 0.0));
                if (x < 8 && y < 8)
                {
                    int i = y * 9 + x;
                    indices.AddRange(new[] { i, i + 1, i + 10, i, i + 10, i + 9 });
                }
            }
        }

        // The grid has 9×9 vertices and 128 triangles. A fraction of 0.5 asks for 64 to go, and
        // under None the area limit of 0 is not expected to stop anything.
        DecimationResult result = new MeshDecimation(0.5, 0.0, MeshDecimation.AreaErrorAccumulation.None)
            .Decimate(new Mesh(vertices, indices));

        Assert.Equal(128, indices.Count / 3);
        Assert.Equal(0.5, result.ActualFractionOfDecimatedCells);
        Assert.Equal(64, result.DecimatedMesh.Indices.Count / 3);
        Assert.Equal(0.0, result.ActualRelativeChangingOfTotalArea, 9);
        // Border vertices have x or y equal to 0 or 8. Each must survive at its exact position.
        var boundary = vertices.Where(v => v.X % 8 == 0 || v.Y % 8 == 0);
        Assert.All(boundary, v => Assert.Contains(v, result.DecimatedMesh.Vertices));
        // Every output triangle must have three distinct vertices, so no collapsed triangle
        // remains.
        Assert.All(result.DecimatedMesh.Indices.Chunk(3), t => Assert.Equal(3, t.Distinct().Count()));
    }

    [Fact]
    public void AreaLimitStopsDecimationOfASphereShort()
    {
        // Three subdivisions give 8 × 4³ = 512 triangles on a closed surface, so no vertex counts
        // as border.
        Mesh sphere = Sphere(3);

        // The two runs differ only in accumulation. Absolute with a 1% limit must stop between 1%
        // and 89% removed, while None must remove more.
        DecimationResult limited = new MeshDecimation(0.9, 0.01, MeshDecimation.AreaErrorAccumulation.Absolute).Decimate(sphere);
        DecimationResult free = new MeshDecimation(0.9, 0.01, MeshDecimation.AreaErrorAccumulation.None).Decimate(sphere);

        Assert.InRange(limited.ActualFractionOfDecimatedCells, 0.01, 0.89);
        Assert.InRange(limited.ActualRelativeChangingOfTotalArea, 0.0, 0.01);
        Assert.True(free.ActualFractionOfDecimatedCells > limited.ActualFractionOfDecimatedCells);
        Assert.Equal(512, sphere.Indices.Count / 3);
    }

    /// <summary>
    /// An octahedron whose triangles are split in four the given number of times, pushed onto the
    /// unit sphere.
    /// </summary>
    private static Mesh Sphere(int subdivisions)
    {
        var vertices = new List<Position3D>
        {
            new(1, 0, 0), new(-1, 0, 0), new(0, 1, 0), new(0, -1, 0), new(0, 0, 1), new(0, 0, -1),
        };
        // The octahedron's eight faces, three indices each, built over the six axis points.
        var indices = new List<int> { 0, 2, 4, 2, 1, 4, 1, 3, 4, 3, 0, 4, 2, 0, 5, 1, 2, 5, 3, 1, 5, 0, 3, 5 };
        for (int s = 0; s < subdivisions; s++)
        {
            var midpoints = new Dictionary<(int, int), int>();
            int Midpoint(int a, int b)
            {
                // Midpoints are keyed by the sorted pair, so two triangles sharing an edge reuse
                // one new vertex. Normalising the sum of two unit vectors puts it midway between
                // them on the sphere.
                if (!midpoints.TryGetValue((Math.Min(a, b), Math.Max(a, b)), out int m))
                {
                    Position3D p = vertices[a], q = vertices[b];
                    double x = p.X + q.X, y = p.Y + q.Y, z = p.Z + q.Z, length = Math.Sqrt(x * x + y * y + z * z);
                    m = midpoints[(Math.Min(a, b), Math.Max(a, b))] = vertices.Count;
                    vertices.Add(new Position3D(x / length, y / length, z / length));
                }

                return m;
            }

            var finer = new List<int>();
            foreach (int[] t in indices.Chunk(3))
            {
                int ab = Midpoint(t[0], t[1]), bc = Midpoint(t[1], t[2]), ca = Midpoint(t[2], t[0]);
                // Each triangle becomes three corner triangles plus the middle one, all keeping
                // the original winding.
                finer.AddRange(new[] { t[0], ab, ca, ab, t[1], bc, ca, bc, t[2], ab, bc, ca });
            }

            indices = finer;
        }

        return new Mesh(vertices, indices);
    }
}
