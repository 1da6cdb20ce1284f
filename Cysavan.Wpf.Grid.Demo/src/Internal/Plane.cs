using System.Windows;
using System.Windows.Media.Media3D;

namespace Cysavan.Wpf.Grid.Demo.Internal
{
	/// <summary>
	/// This is used to create flat plane meshes.
	/// </summary>
	internal class Plane
	{
		/// <summary>Creates a plane.</summary>
		/// <param name="mesh">The mesh.</param>
		/// <param name="normal">The normal.</param>
		/// <param name="upperLeft">The upper left.</param>
		/// <param name="lowerLeft">The lower left.</param>
		/// <param name="lowerRight">The lower right.</param>
		/// <param name="upperRight">The upper right.</param>
		/// <returns>A mesh.</returns>
		public static MeshGeometry3D AddPlaneToMesh(
			MeshGeometry3D mesh,
			Vector3D normal,
			Point3D upperLeft,
			Point3D lowerLeft,
			Point3D lowerRight,
			Point3D upperRight
		)
		{
			// New vertices go after the existing ones, so the triangle indices below are offset by
			// this count and several planes can share one mesh.
			var index = mesh.Positions.Count;

			// Vertices go counter-clockwise as seen from the front: upper-left, lower-left,
			// lower-right, upper-right. WPF treats counter-clockwise triangles as the front face.
			mesh.Positions.Add(upperLeft);
			mesh.Positions.Add(lowerLeft);
			mesh.Positions.Add(lowerRight);
			mesh.Positions.Add(upperRight);

			// One normal per vertex; all four share it, giving flat shading.
			mesh.Normals.Add(normal);
			mesh.Normals.Add(normal);
			mesh.Normals.Add(normal);
			mesh.Normals.Add(normal);

			// Texture corners follow the vertex order, mapping (0,0) to the upper-left and (1,1)
			// to the lower-right.
			mesh.TextureCoordinates.Add(new Point(0, 0));
			mesh.TextureCoordinates.Add(new Point(0, 1));
			mesh.TextureCoordinates.Add(new Point(1, 1));
			mesh.TextureCoordinates.Add(new Point(1, 0));

			// Two triangles split the quad along the upper-left to lower-right diagonal: (0,1,2)
			// and (0,2,3). With index 4 they become (4,5,6) and (4,6,7).
			mesh.TriangleIndices.Add(index);
			mesh.TriangleIndices.Add(index + 1);
			mesh.TriangleIndices.Add(index + 2);
			mesh.TriangleIndices.Add(index);
			mesh.TriangleIndices.Add(index + 2);
			mesh.TriangleIndices.Add(index + 3);

			return mesh;
		}

		/// <summary>Creates a plane.</summary>
		/// <param name="normal">The normal.</param>
		/// <param name="upperLeft">The upper left.</param>
		/// <param name="lowerLeft">The lower left.</param>
		/// <param name="lowerRight">The lower right.</param>
		/// <param name="upperRight">The upper right.</param>
		/// <returns>A mesh.</returns>
		public static MeshGeometry3D Create(
			Vector3D normal,
			Point3D upperLeft,
			Point3D lowerLeft,
			Point3D lowerRight,
			Point3D upperRight
		)
		{
			return AddPlaneToMesh(
				new MeshGeometry3D(),
				normal,
				upperLeft,
				lowerLeft,
				lowerRight,
				upperRight
			);
		}

		/// <summary>Create an XY plane.</summary>
		/// <param name="normal">The normal.</param>
		/// <param name="height">The height.</param>
		/// <param name="width">The width.</param>
		/// <returns>A mesh.</returns>
		public static MeshGeometry3D CreateXY(Vector3D normal, double width, double height)
		{
			// The plane is centred on the origin at z = 0; a width of 4 and height of 2 give
			// corners from (-2,-1) to (2,1).
			var w = width / 2;

			var h = height / 2;

			return Create(normal,
				new Point3D(-w, h, 0),
				new Point3D(-w, -h, 0),
				new Point3D(w, -h, 0),
				new Point3D(w, h, 0)
			);
		}
	}
}
