/*
 * Static helpers for drawing debug geometry as 3D line primitives: axis-aligned boxes, axis
 * triads, lists of line segments and wireframe bounding spheres. Boxes, axes and lines build a
 * client-side vertex array on each call and draw it with simple_effect. Spheres reuse one vertex
 * buffer holding three unit circles, built lazily by InitializeGraphics and then scaled and
 * translated per sphere with a separate effect. Camera matrices come from cGameParams or from the
 * caller, depending on the method. The printMessage overloads only store text and a color in
 * static fields.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras
{
	public class cDebugForms
	{

		/// <summary>
		/// Built in the static initializer, so the graphics device in cGameParams must exist before
		/// any member of this class is first used.
		/// </summary>
		private static BasicEffect simple_effect = new BasicEffect(cGameParams.graphics.GraphicsDevice, null);
		/// <summary>
		/// Null until InitializeGraphics runs; the sphere methods test it to decide whether to
		/// build the circle buffer.
		/// </summary>
		static VertexBuffer vertBuffer;
		/// <summary>
		/// The vertex declaration that every draw method here assigns to the device before drawing.
		/// </summary>
		static VertexDeclaration vertDecl;
		static BasicEffect effect;

		/// <summary>
		/// Segments per circle; each circle stores sphereResolution + 1 vertices so the strip can
		/// end back at its starting point.
		/// </summary>
		static int sphereResolution = 30;

		public static void InitializeGraphics(GraphicsDevice graphicsDevice, int sphereResolution)
		{
			cDebugForms.sphereResolution = sphereResolution;

			vertDecl =
			   new VertexDeclaration(graphicsDevice,
				  VertexPositionColor.VertexElements);

			effect = new BasicEffect(graphicsDevice, null);
			effect.LightingEnabled = false;
			// With vertex colors off, the drawn color comes from DiffuseColor, which the sphere
			// methods set per circle.
			effect.VertexColorEnabled = false;

			// Create a buffer to hold the positions of the points making up the sphere.
			VertexPositionColor[] verts =
			   new VertexPositionColor[(sphereResolution + 1) * 3];
			// Shared write index across the three loops, so the circles sit back to back in one
			// array.
			int i = 0;

			// Layer one will be the unit circle in the xy plane.
			float step = MathHelper.TwoPi / sphereResolution;

			// Steps by 2π/N from 0 up to 2π, so the first and last vertices coincide and close the
			// circle; with N = 30 each circle has 31 slots.
			for (float a = 0; a <= MathHelper.TwoPi; a += step)
				verts[i++] = new VertexPositionColor(
				   new Vector3(
					  (float)Math.Cos(a),
					  (float)Math.Sin(a), 0),
					  Color.White);

			// The second will be the unit circle in the xz plane.
			for (float a = 0; a <= MathHelper.TwoPi; a += step)
				verts[i++] = new VertexPositionColor(
				   new Vector3((float)Math.Cos(a),
					  0,
					  (float)Math.Sin(a)),
					  Color.White);

			// And the third will be the unit circle in the yz place.
			for (float a = 0; a <= MathHelper.TwoPi; a += step)
				verts[i++] = new VertexPositionColor(
				   new Vector3(0,
					  (float)Math.Cos(a),
					  (float)Math.Sin(a)),
					  Color.White);

			// And create the buffer and store the verts in it.
			vertBuffer = new VertexBuffer(graphicsDevice, verts.Length *
				VertexPositionColor.SizeInBytes, BufferUsage.None);
			vertBuffer.SetData<VertexPositionColor>(verts);
		}

	
		/// <summary>
		/// Draws the 12 edges of an axis-aligned box with identity world and the camera matrices in
		/// cGameParams; the Min corner is green, the Max corner blue and the other six red.
		/// </summary>
		public static void renderBoundingBox(BoundingBox bb)
		{

			VertexPositionColor[] vertices = new VertexPositionColor[8];
			vertices[0].Position = bb.Min;
			vertices[0].Color = Color.Green;
			// Each of the other six corners takes Min or Max per axis, giving all eight
			// combinations.
			vertices[1].Position = new Vector3(bb.Min.X, bb.Min.Y, bb.Max.Z);
			vertices[1].Color = Color.Red;
			vertices[2].Position = new Vector3(bb.Min.X, bb.Max.Y, bb.Min.Z);
			vertices[2].Color = Color.Red;
			vertices[3].Position = new Vector3(bb.Max.X, bb.Min.Y, bb.Min.Z);
			vertices[3].Color = Color.Red;
			vertices[4].Position = new Vector3(bb.Min.X, bb.Max.Y, bb.Max.Z);
			vertices[4].Color = Color.Red;
			vertices[5].Position = new Vector3(bb.Max.X, bb.Max.Y, bb.Min.Z);
			vertices[5].Color = Color.Red;
			vertices[6].Position = new Vector3(bb.Max.X, bb.Min.Y, bb.Max.Z);
			vertices[6].Color = Color.Red;
			vertices[7].Position = bb.Max;
			vertices[7].Color = Color.Blue;

			// Each pair joins two corners that differ in exactly one axis, for example 0-1 changes
			// only Z, so the 12 pairs are exactly the box edges.
			int[] indices = new int[]{	0, 1,
                                        0, 2,
                                        0, 3,
                                        1, 4,
                                        1, 6,
                                        2, 4,
                                        2, 5,
                                        3, 5,
                                        3, 6,
                                        4, 7,
                                        5, 7,
                                        6, 7};

			cGameParams.graphics.GraphicsDevice.VertexDeclaration = vertDecl;
			simple_effect.Parameters["World"].SetValue(Matrix.Identity);
			simple_effect.Parameters["View"].SetValue(cGameParams.view);
			simple_effect.Parameters["Projection"].SetValue(cGameParams.projection);
			simple_effect.Begin();
			foreach (EffectPass pass in simple_effect.CurrentTechnique.Passes)
			{
				pass.Begin();
				cGameParams.graphics.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(
				   PrimitiveType.LineList,
				   vertices,
				   0, // vertex buffer offset to add to each element of the index buffer
				   8, // number of vertices to draw
				   indices, // the index buffer
				   0, // first index element to read
				   12 // number of primitives to draw
				   );
				pass.End();
			}
			simple_effect.End();
		}



		/// <summary>
		/// Draws red, green and blue lines from the origin along X, Y and Z; the passed world is
		/// replaced by a scale of size, so the axes always start at the origin.
		/// </summary>
		public static void renderAxis(GraphicsDevice device, Matrix view, Matrix projection, Matrix world, float size)
		{
			world = Matrix.CreateScale( size );
			VertexPositionColor[] rotatedVertices = new VertexPositionColor[6];
			rotatedVertices[0].Position = new Vector3(0, 0, 0);
			rotatedVertices[0].Color = Color.Red;
			rotatedVertices[1].Position = new Vector3(1, 0, 0);
			rotatedVertices[1].Color = Color.Red;
			rotatedVertices[2].Position = new Vector3(0, 0, 0);
			rotatedVertices[2].Color = Color.Green;
			rotatedVertices[3].Position = new Vector3(0, 1, 0);
			rotatedVertices[3].Color = Color.Green;
			rotatedVertices[4].Position = new Vector3(0, 0, 0);
			rotatedVertices[4].Color = Color.Blue;
			rotatedVertices[5].Position = new Vector3(0, 0, 1);
			rotatedVertices[5].Color = Color.Blue;
			
			device.VertexDeclaration = vertDecl;
			simple_effect.World = world;
			simple_effect.View = view;
			simple_effect.Projection = projection;
			simple_effect.Begin();
			foreach (EffectPass pass in simple_effect.CurrentTechnique.Passes)
			{
				pass.Begin();
				device.DrawUserPrimitives<VertexPositionColor>(
				   PrimitiveType.LineList, rotatedVertices, 0, 3);
				pass.End();
			}
			simple_effect.End();
		}



		
		
		/// <summary>
		/// Reads lines as consecutive endpoint pairs, all in one color; an empty list draws
		/// nothing.
		/// </summary>
		public static void renderLines(GraphicsDevice device, Matrix view, Matrix projection, Matrix world, List<Vector3> lines, Color color)
		{
			if (lines.Count > 0)
			{
				device.RenderState.PointSize = 3;

				VertexPositionColor[] rotatedVertices = new VertexPositionColor[lines.Count];
				for (int i = 0; i < lines.Count; i++)
				{
					rotatedVertices[i].Position = lines[i];
					rotatedVertices[i].Color = color;
				}

				device.VertexDeclaration = vertDecl;
				simple_effect.Parameters["World"].SetValue(world);
				simple_effect.Parameters["View"].SetValue(view);
				simple_effect.Parameters["Projection"].SetValue(projection);
				simple_effect.Begin();
				foreach (EffectPass pass in simple_effect.CurrentTechnique.Passes)
				{
					pass.Begin();
					// Integer division sets the segment count, so an odd trailing point is not
					// drawn, e.g. 5 points give 2 segments.
					device.DrawUserPrimitives<VertexPositionColor>(
					   PrimitiveType.LineList, rotatedVertices, 0, lines.Count / 2);
					pass.End();
				}
				simple_effect.End();
			}
		}


		/// <summary>
		/// Text slots written by the printMessage overloads; only the overload with a Color sets a
		/// color other than red.
		/// </summary>
		private static string message="";
		private static string message_2 = "";
		private static string message_3 = "";

		private static Color _color = new Color(1, 0, 0);



		public static void printMessage(string mes)
		{
			cDebugForms.message = mes;
			cDebugForms._color = Color.Red;
		}

		public static void printMessage_2(string mes)
		{
			cDebugForms.message_2 = mes;
			cDebugForms._color = Color.Red;
		}

		public static void printMessage_3(string mes)
		{
			cDebugForms.message_3 = mes;
			cDebugForms._color = Color.Red;
		}

		public static void printMessage(string mes, Color c)
		{
			cDebugForms.message = mes;
			cDebugForms._color = c;
		}

		public static void renderMessage()
		{
		}


		/// <summary>
		/// Draws the three circles of the unit-sphere buffer, each with its own color, mapped onto
		/// the given sphere.
		/// </summary>
		public static void renderBoundingSphere(BoundingSphere sphere, Color xyColor, Color xzColor, Color yzColor)
		{
			// Get the device.

			GraphicsDevice GraphicsDevice = cGameParams.graphics.GraphicsDevice;
			
			// Initialize on first use.
			if (vertBuffer == null)
				InitializeGraphics(GraphicsDevice, sphereResolution);
			GraphicsDevice.VertexDeclaration = vertDecl;
			// Binds the shared circle buffer as stream 0 so DrawPrimitives reads from it by vertex
			// offset.
			GraphicsDevice.Vertices[0].SetSource(vertBuffer, 0,
			   VertexPositionColor.SizeInBytes);
			// Scale comes before translation, so the unit circles take the radius and then move to
			// the center; radius 2 at (5,0,0) maps (1,0,0) to (7,0,0).
			effect.World = Matrix.CreateScale(sphere.Radius) *
			   Matrix.CreateTranslation(sphere.Center);
			effect.View = cGameParams.view;
			effect.Projection = cGameParams.projection;

			effect.DiffuseColor = xyColor.ToVector3();
			effect.Begin();
			foreach (EffectPass pass in effect.CurrentTechnique.Passes)
			{
				pass.Begin();

				// Draw out the xy circle.
				GraphicsDevice.DrawPrimitives(PrimitiveType.LineStrip,
				   0, sphereResolution);

				// draw out the xz circle.
				effect.DiffuseColor = xzColor.ToVector3();
				// The color is changed inside an active pass, so CommitChanges is needed for it to
				// reach the next draw call.
				effect.CommitChanges();
				// Circles start at multiples of N + 1 vertices (0, N+1, 2(N+1)), and each strip of
				// N segments uses N + 1 vertices.
				GraphicsDevice.DrawPrimitives(PrimitiveType.LineStrip,
				   sphereResolution + 1, sphereResolution);

				// And then the yz circle.
				effect.DiffuseColor = yzColor.ToVector3();
				effect.CommitChanges();
				GraphicsDevice.DrawPrimitives(PrimitiveType.LineStrip,
				   (sphereResolution + 1) * 2, sphereResolution);

				pass.End();
			}
			effect.End();
		}









		/// <summary>
		/// Same drawing as the three-color overload, but one DiffuseColor is set before Begin, so
		/// no commits are needed between circles.
		/// </summary>
		public static void renderBoundingSphere(BoundingSphere sphere, Color color)
		{
			// Get the device.

			GraphicsDevice GraphicsDevice = cGameParams.graphics.GraphicsDevice;
			
			// Initialize on first use.
			if (vertBuffer == null)
				InitializeGraphics(GraphicsDevice, sphereResolution);
			GraphicsDevice.VertexDeclaration = vertDecl;
			GraphicsDevice.Vertices[0].SetSource(vertBuffer, 0,
			   VertexPositionColor.SizeInBytes);
			// Scale then translate maps the unit circles onto the sphere's radius and center.
			effect.World = Matrix.CreateScale(sphere.Radius) *
			   Matrix.CreateTranslation(sphere.Center);
			effect.View = cGameParams.view;
			effect.Projection = cGameParams.projection;

			effect.DiffuseColor = color.ToVector3();
			effect.Begin();
			foreach (EffectPass pass in effect.CurrentTechnique.Passes)
			{
				pass.Begin();

				// Draw out the xy circle.
				GraphicsDevice.DrawPrimitives(PrimitiveType.LineStrip,
				   0, sphereResolution);

				// draw out the xz circle.

				GraphicsDevice.DrawPrimitives(PrimitiveType.LineStrip,
				   sphereResolution + 1, sphereResolution);

				// And then the yz circle.

				GraphicsDevice.DrawPrimitives(PrimitiveType.LineStrip,
				   (sphereResolution + 1) * 2, sphereResolution);

				pass.End();
			}
			effect.End();
		}





	}
}
