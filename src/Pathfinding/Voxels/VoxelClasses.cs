using Pathfinding;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding.Voxels {
    /** Holds a voxel contour.
	 * \ingroup voxels */
    public struct VoxelContour {
        /// <summary>
        /// Count of vertices the contour holds, kept apart from the length of verts.
        /// </summary>
        public int nverts;

        /// <summary>
        /// Vertex data of the contour as a flat int array.
        /// </summary>
        public int[] verts;

        /// <summary>
        /// Second flat vertex array kept beside verts in the same contour.
        /// </summary>
        public int[] rverts;

        /** Region ID of the contour */
        public int reg;

        /** Area ID of the contour */
        public int area;
    }

    /** Holds a voxel mesh */
    public struct VoxelMesh {
        /// <summary>
        /// Vertices in integer Int3 coordinates.
        /// </summary>
        public Int3[] verts;
        /// <summary>
        /// Triangle list as a flat int array.
        /// </summary>
        public int[] tris;
    }
}
