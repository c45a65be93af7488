/*
 * Reduces a triangle mesh by repeatedly merging the two ends of an edge into one vertex, always
 * taking the queued merge whose summed plane quadric gives the lowest error. The constructor
 * copies positions and indices into flat arrays and measures the input area. Run builds per-vertex
 * quadrics, triangle lists and boundary flags, queues every edge, and pops candidates until the
 * triangle target is met or the queue is empty. BuildMesh then compacts what survives. Each queued
 * candidate carries vertex stamps, and a collapse bumps the kept vertex's stamp, so outdated
 * entries are dropped when popped rather than searched out of the heap.
 */
using System;
using System.Collections.Generic;
using Galmeria.Common.ValueObjects;

namespace VtkCLI.Decimation
{
    /// <summary>
    /// Quadric edge-collapse decimation of a triangle mesh after Garland and Heckbert: the cheapest
    /// allowed collapse goes first; boundary vertices stay where they are, and a collapse that turns
    /// a triangle around or breaks the area limit is skipped.
    /// </summary>
    internal sealed class QuadricDecimation
    {
        /// <summary>
        /// Collapse of the vertex Gone into the vertex Keep, which moves to Target; the stamps tell
        /// whether either vertex has changed since the candidate was queued.
        /// </summary>
        private readonly record struct Candidate(int Keep, int Gone, int KeepStamp, int GoneStamp, Position3D Target);

        /// <summary>
        /// Works on private copies of the positions and indices, so collapses write only to this
        /// object's arrays. The triangle count is Indices.Count / 3, so any indices past a multiple
        /// of three are ignored.
        /// </summary>
        public QuadricDecimation(Primitives.Mesh mesh, double fractionOfCellsToDecimate,
            double maxRelativeChangingOfTotalArea, MeshDecimation.AreaErrorAccumulation areaErrorAccumulationType)
        {
            int vertexCount = mesh.Vertices.Count;
            _positions = new Position3D[vertexCount];
            _quadrics = new double[vertexCount][];
            _vertexTriangles = new List<int>[vertexCount];
            for (int v = 0; v < vertexCount; v++)
            {
                _positions[v] = mesh.Vertices[v];
                _quadrics[v] = new double[10];
                _vertexTriangles[v] = new List<int>();
            }

            _triangleCount = mesh.Indices.Count / 3;
            _corners = new int[_triangleCount * 3];
            for (int i = 0; i < _corners.Length; i++)
            {
                _corners[i] = mesh.Indices[i];
            }

            _triangleRemoved = new bool[_triangleCount];
            _vertexRemoved = new bool[vertexCount];
            _boundary = new bool[vertexCount];
            _stamps = new int[vertexCount];
            _areaErrorAccumulationType = areaErrorAccumulationType;
            // Kept as a double, so 0.5 of 201 triangles gives 100.5, and Run stops only once at
            // least 101 are removed.
            _targetRemovedTriangles = fractionOfCellsToDecimate * _triangleCount;
            // Runs after _triangleRemoved is allocated, because TotalArea reads it. The limit is a
            // fraction of this area: 0.1 of an area of 100 allows an accumulated error of 10.
            _inputArea = TotalArea();
            _areaLimit = maxRelativeChangingOfTotalArea * _inputArea;
        }

        /// <summary>
        /// Collapses edges until the fraction of triangles is removed or no allowed collapse is left.
        /// </summary>
        public DecimationResult Run()
        {
            // Counts the triangles using each undirected edge. Keys put the lower vertex first, so
            // (3,7) and (7,3) meet in one entry.
            var edgeUses = new Dictionary<(int, int), int>();
            for (int t = 0; t < _triangleCount; t++)
            {
                AddPlaneQuadric(t);
                for (int k = 0; k < 3; k++)
                {
                    int a = _corners[t * 3 + k];
                    int b = _corners[t * 3 + (k + 1) % 3];
                    // Each k step takes a different corner as a, so every corner records the
                    // triangle exactly once.
                    _vertexTriangles[a].Add(t);
                    var edge = (Math.Min(a, b), Math.Max(a, b));
                    edgeUses[edge] = edgeUses.GetValueOrDefault(edge) + 1;
                }
            }

            foreach (var (edge, uses) in edgeUses)
            {
                // An edge used by only one triangle lies on the open border, and both its ends are
                // pinned. Edges shared by three or more triangles do not count as border.
                if (uses == 1)
                {
                    _boundary[edge.Item1] = true;
                    _boundary[edge.Item2] = true;
                }
            }

            // Every edge is queued once here. Afterwards only edges touching a collapsed vertex
            // are queued again.
            foreach (var edge in edgeUses.Keys)
            {
                Enqueue(edge.Item1, edge.Item2);
            }

            // The queue pops the lowest cost first. The target is checked before each pop, so a
            // last collapse that removes two triangles can pass it by one.
            while (_removedTriangles < _targetRemovedTriangles && _queue.TryDequeue(out var candidate, out _))
            {
                // Skips entries whose vertex was merged away, or whose stamp has moved on since
                // queuing. The cost and target of such an entry came from quadrics and positions
                // that have since changed.
                if (!_vertexRemoved[candidate.Keep] && !_vertexRemoved[candidate.Gone]
                    && _stamps[candidate.Keep] == candidate.KeepStamp && _stamps[candidate.Gone] == candidate.GoneStamp)
                {
                    TryCollapse(candidate);
                }
            }

            // The fraction is taken against the original triangle count, and the area change
            // against the input area, whatever the accumulation type.
            return new DecimationResult((double)_removedTriangles / _triangleCount,
                Math.Abs(TotalArea() - _inputArea) / _inputArea, BuildMesh());
        }

        /// <summary>
        /// Adds the quadric of the triangle's plane to each of its corners.
        /// </summary>
        private void AddPlaneQuadric(int t)
        {
            // The cross product's length is twice the triangle's area. A zero vector means a
            // degenerate triangle with no plane, which adds nothing.
            Position3D n = Normal(t, -1, default);
            double length = Math.Sqrt(Dot(n, n));
            if (length == 0.0)
            {
                return;
            }

            double a = n.X / length, b = n.Y / length, c = n.Z / length;
            // d puts the plane through the first corner, so a·x + b·y + c·z + d is a point's
            // signed distance from it.
            double d = -Dot(new Position3D(a, b, c), _positions[_corners[t * 3]]);
            // Outer product of (a, b, c, d), in the upper-triangle order that Cost reads. For a
            // triangle in z = 0, n = (0,0,1) and d = 0, so only entry 7 is 1 and a point's cost
            // becomes z².
            double[] plane = { a * a, a * b, a * c, a * d, b * b, b * c, b * d, c * c, c * d, d * d };
            // Planes are not weighted by area, so every adjacent triangle counts the same at a
            // corner.
            for (int k = 0; k < 3; k++)
            {
                double[] q = _quadrics[_corners[t * 3 + k]];
                for (int i = 0; i < 10; i++)
                {
                    q[i] += plane[i];
                }
            }
        }

        /// <summary>
        /// Queues the collapse of edge (a, b) at its cost; an edge with two boundary ends is not
        /// collapsed, and one with a single boundary end collapses onto that end.
        /// </summary>
        private void Enqueue(int a, int b)
        {
            // With two pinned ends, a boundary vertex would move whichever end was kept, so such
            // an edge is never queued.
            if (_boundary[a] && _boundary[b])
            {
                return;
            }

            // After the swap, a is the kept end, so a pinned end always stays in place.
            if (_boundary[b])
            {
                (a, b) = (b, a);
            }

            // The merged vertex inherits both quadrics, so the cost measures squared distance to
            // the planes around either end.
            double[] q = new double[10];
            for (int i = 0; i < 10; i++)
            {
                q[i] = _quadrics[a][i] + _quadrics[b][i];
            }

            Position3D target = _positions[a];
            // A pinned keep stays at its own position. Otherwise the quadric's minimiser is used.
            // When that system is singular, as on a flat patch where every plane is the same, the
            // cheapest of the two ends and their midpoint is chosen, with ties going to a.
            if (!_boundary[a] && !TrySolve(q, out target))
            {
                Position3D pa = _positions[a], pb = _positions[b];
                var midpoint = new Position3D((pa.X + pb.X) / 2, (pa.Y + pb.Y) / 2, (pa.Z + pb.Z) / 2);
                target = pa;
                foreach (Position3D p in new[] { pb, midpoint })
                {
                    if (Cost(q, p) < Cost(q, target))
                    {
                        target = p;
                    }
                }
            }

            // The stamps taken at queue time let Run tell this entry apart from later re-queues of
            // the same pair.
            _queue.Enqueue(new Candidate(a, b, _stamps[a], _stamps[b], target), Cost(q, target));
        }

        /// <summary>
        /// Applies the collapse unless it turns a remaining triangle around it against its old
        /// normal or takes the area error past the limit.
        /// </summary>
        private void TryCollapse(Candidate candidate)
        {
            // Collects the live triangles the collapse touches: all those around keep, plus those
            // around gone that lack keep. Triangles sharing both ends are therefore listed once.
            int keep = candidate.Keep, gone = candidate.Gone;
            var around = new List<int>();
            foreach (int t in _vertexTriangles[keep])
            {
                if (!_triangleRemoved[t])
                {
                    around.Add(t);
                }
            }

            foreach (int t in _vertexTriangles[gone])
            {
                if (!_triangleRemoved[t] && !HasCorner(t, keep))
                {
                    around.Add(t);
                }
            }

            double areaChange = 0.0;
            foreach (int t in around)
            {
                // Every touched triangle's old area is subtracted. Those with both ends become
                // degenerate and are dropped, so their area is not added back.
                Position3D before = Normal(t, -1, default);
                areaChange -= Math.Sqrt(Dot(before, before)) / 2;
                if (HasCorner(t, keep) && HasCorner(t, gone))
                {
                    continue;
                }

                // Recomputes the normal with whichever end the triangle has moved to the target. A
                // non-positive dot product with the old normal means the triangle would flip or
                // flatten to nothing, and the whole collapse is refused.
                Position3D after = Normal(t, HasCorner(t, keep) ? keep : gone, candidate.Target);
                if (Dot(before, after) <= 0.0)
                {
                    return;
                }

                areaChange += Math.Sqrt(Dot(after, after)) / 2;
            }

            // Works on a copy, so a refused collapse leaves _areaError untouched. Absolute adds
            // magnitudes, so changes of +2 and -2 give 4; Signed lets them cancel to 0. Any other
            // type adds nothing, so with a non-negative limit it never refuses a collapse.
            double areaError = _areaError;
            switch (_areaErrorAccumulationType)
            {
                case MeshDecimation.AreaErrorAccumulation.Absolute:
                    areaError += Math.Abs(areaChange);
                    break;
                case MeshDecimation.AreaErrorAccumulation.Signed:
                    areaError += areaChange;
                    break;
            }

            if (Math.Abs(areaError) > _areaLimit)
            {
                return;
            }

            // Commits the collapse: keep moves to the target and takes over gone's quadric.
            // Bumping keep's stamp invalidates every queued candidate built on keep's old state.
            // Candidates on gone are stopped by _vertexRemoved.
            _areaError = areaError;
            _positions[keep] = candidate.Target;
            _vertexRemoved[gone] = true;
            _stamps[keep]++;
            for (int i = 0; i < 10; i++)
            {
                _quadrics[keep][i] += _quadrics[gone][i];
            }

            foreach (int t in around)
            {
                // A triangle holding both ends loses an edge to zero length and is removed. A
                // triangle holding only gone has that corner renamed to keep and joins keep's
                // list. gone's own list is not cleared; gone is marked removed instead.
                if (HasCorner(t, keep) && HasCorner(t, gone))
                {
                    _triangleRemoved[t] = true;
                    _removedTriangles++;
                }
                else if (HasCorner(t, gone))
                {
                    // Array.IndexOf searches only this triangle's three slots, so other triangles'
                    // corners are untouched.
                    _corners[Array.IndexOf(_corners, gone, t * 3, 3)] = keep;
                    _vertexTriangles[keep].Add(t);
                }
            }

            // Re-queues each distinct neighbour of keep across its live triangles, costed with the
            // merged quadric and the new position. The set stops a neighbour shared by two
            // triangles from being queued twice. Removed triangles still in keep's list are
            // skipped by the loop condition.
            var neighbours = new HashSet<int>();
            foreach (int t in _vertexTriangles[keep])
            {
                for (int k = 0; !_triangleRemoved[t] && k < 3; k++)
                {
                    int v = _corners[t * 3 + k];
                    if (v != keep && neighbours.Add(v))
                    {
                        Enqueue(keep, v);
                    }
                }
            }
        }

        /// <summary>
        /// A new mesh of the vertices still used, in input order, and the remaining triangles.
        /// </summary>
        private Primitives.Mesh BuildMesh()
        {
            // Marks used vertices with 0 and unused ones with -1, then replaces each 0 with the
            // next output index, so input order is kept. For example, used vertices 0 and 2 with 1
            // unused give newIndex [0, -1, 1].
            int[] newIndex = new int[_positions.Length];
            Array.Fill(newIndex, -1);
            for (int t = 0; t < _triangleCount; t++)
            {
                for (int k = 0; !_triangleRemoved[t] && k < 3; k++)
                {
                    newIndex[_corners[t * 3 + k]] = 0;
                }
            }

            var vertices = new List<Position3D>();
            for (int v = 0; v < _positions.Length; v++)
            {
                if (newIndex[v] == 0)
                {
                    newIndex[v] = vertices.Count;
                    vertices.Add(_positions[v]);
                }
            }

            var indices = new List<int>();
            for (int t = 0; t < _triangleCount; t++)
            {
                for (int k = 0; !_triangleRemoved[t] && k < 3; k++)
                {
                    indices.Add(newIndex[_corners[t * 3 + k]]);
                }
            }

            return new Primitives.Mesh(vertices, indices);
        }

        private double TotalArea()
        {
            double area = 0.0;
            for (int t = 0; t < _triangleCount; t++)
            {
                if (!_triangleRemoved[t])
                {
                    Position3D n = Normal(t, -1, default);
                    area += Math.Sqrt(Dot(n, n)) / 2;
                }
            }

            return area;
        }

        /// <summary>
        /// Cross product of the triangle's edges, with the given corner, when not -1, at another
        /// position.
        /// </summary>
        private Position3D Normal(int t, int movedCorner, Position3D movedTo)
        {
            // A movedCorner of -1 matches no vertex index, so Normal(t, -1, default) uses the
            // current positions. The result's direction follows the corner order.
            Position3D Corner(int k) => _corners[t * 3 + k] == movedCorner ? movedTo : _positions[_corners[t * 3 + k]];
            Position3D p0 = Corner(0), p1 = Corner(1), p2 = Corner(2);
            double ux = p1.X - p0.X, uy = p1.Y - p0.Y, uz = p1.Z - p0.Z;
            double vx = p2.X - p0.X, vy = p2.Y - p0.Y, vz = p2.Z - p0.Z;
            return new Position3D(uy * vz - uz * vy, uz * vx - ux * vz, ux * vy - uy * vx);
        }

        private bool HasCorner(int t, int v) =>
            _corners[t * 3] == v || _corners[t * 3 + 1] == v || _corners[t * 3 + 2] == v;

        private static double Dot(Position3D a, Position3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        /// <summary>
        /// vᵀQv for the symmetric 4×4 quadric stored as its upper triangle, row by row.
        /// </summary>
        private static double Cost(double[] q, Position3D v) =>
            q[0] * v.X * v.X + 2 * q[1] * v.X * v.Y + 2 * q[2] * v.X * v.Z + 2 * q[3] * v.X
            + q[4] * v.Y * v.Y + 2 * q[5] * v.Y * v.Z + 2 * q[6] * v.Y
            + q[7] * v.Z * v.Z + 2 * q[8] * v.Z + q[9];

        /// <summary>
        /// The position that minimises the quadric, when its 3×3 system is solvable.
        /// </summary>
        private static bool TrySolve(double[] q, out Position3D v)
        {
            double c00 = q[4] * q[7] - q[5] * q[5], c01 = q[2] * q[5] - q[1] * q[7], c02 = q[1] * q[5] - q[2] * q[4];
            double c11 = q[0] * q[7] - q[2] * q[2], c12 = q[1] * q[2] - q[0] * q[5], c22 = q[0] * q[4] - q[1] * q[1];
            // A is the quadric's upper-left 3×3 and b its last column (q[3], q[6], q[8]). The
            // minimiser solves A·v = -b through the adjugate: c.. are cofactors and det is
            // expanded along the first row. v is filled even when det is near zero; the caller
            // replaces it then.
            double det = q[0] * c00 + q[1] * c01 + q[2] * c02;
            v = new Position3D(-(c00 * q[3] + c01 * q[6] + c02 * q[8]) / det,
                -(c01 * q[3] + c11 * q[6] + c12 * q[8]) / det,
                -(c02 * q[3] + c12 * q[6] + c22 * q[8]) / det);
            return Math.Abs(det) > SingularDeterminant;
        }

        private const double SingularDeterminant = 1e-10;

        private readonly Position3D[] _positions;
        /// <summary>
        /// Ten quadric coefficients per vertex in upper-triangle order, summed from adjacent planes
        /// and merged on collapse.
        /// </summary>
        private readonly double[][] _quadrics;
        /// <summary>
        /// Triangles touching each vertex. Entries for removed triangles remain and are filtered
        /// through _triangleRemoved wherever the list is read.
        /// </summary>
        private readonly List<int>[] _vertexTriangles;
        /// <summary>
        /// Three vertex indices per triangle, rewritten from gone to keep on collapse.
        /// </summary>
        private readonly int[] _corners;
        private readonly int _triangleCount;
        private readonly bool[] _triangleRemoved;
        private readonly bool[] _vertexRemoved;
        private readonly bool[] _boundary;
        /// <summary>
        /// Per-vertex counter bumped whenever the vertex moves, and compared with the stamps in
        /// each Candidate.
        /// </summary>
        private readonly int[] _stamps;
        private readonly PriorityQueue<Candidate, double> _queue = new PriorityQueue<Candidate, double>();
        private readonly MeshDecimation.AreaErrorAccumulation _areaErrorAccumulationType;
        private readonly double _targetRemovedTriangles;
        private readonly double _inputArea;
        private readonly double _areaLimit;
        private int _removedTriangles;
        private double _areaError;
    }
}
