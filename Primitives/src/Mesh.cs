/*
 * Holds a list of 3D vertex positions and a list of integer indices, each rejected if null when
 * the mesh is built.
 */
using Galmeria.Common.ValueObjects;
using System.Collections.Generic;
using Galmeria.Common.ValueObjects.Common;

namespace Primitives;

public sealed class Mesh
{
    public Mesh(IReadOnlyList<Position3D> vertices, IReadOnlyList<int> indices)
    {
        Guard.ThrowIf.Argument.IsNull(vertices);
        Guard.ThrowIf.Argument.IsNull(indices);
        // Both lists are kept by reference, not copied.
        Vertices = vertices;
        Indices = indices;
    }

    public IReadOnlyList<Position3D> Vertices { get; }
    public IReadOnlyList<int> Indices { get; }
}
