// Stand-in for XNA Framework 1.0's renderer: nothing is drawn. Each draw call writes one line of
// trace to standard output instead (see Renderer below); the other members do the plain thing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum CullMode { None }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2 }
    public enum PrimitiveType { TriangleList }
    public enum ResourceUsage { None }
    public enum ResourceManagementMode { Automatic }
    public enum IndexElementSize { ThirtyTwoBits }
    public enum SurfaceFormat { Color }
    public enum MultiSampleType { None }
    public enum SpriteBlendMode { None }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { SaveState }
    public enum SpriteEffects { None }
    public enum ImageFileFormat { Tga }

    public class RenderState { public CullMode CullMode { get; set; } }

    public class DisplayMode
    {
        /// <summary>
        /// Fixed at 800 by 600; XNA reports the adapter's current display mode.
        /// </summary>
        public int Width { get { return 800; } }
        public int Height { get { return 600; } }
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
        public float MinDepth, MaxDepth;
    }

    public class GraphicsDevice
    {
        public RenderState RenderState { get; private set; }
        public DisplayMode DisplayMode { get; private set; }
        public Viewport Viewport { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStream[] Vertices { get; private set; }
        public IndexBuffer Indices { get; set; }

        internal GraphicsDevice()
        {
            RenderState = new RenderState();
            DisplayMode = new DisplayMode();
            Viewport = new Viewport { Width = 800, Height = 600, MaxDepth = 1 };
            Vertices = new[] { new VertexStream() };
        }

        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }
        /// <summary>
        /// SetRenderTarget and ResolveRenderTarget do nothing, so a target's texture never holds
        /// rendered pixels.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }
        public void ResolveRenderTarget(int renderTargetIndex) { }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex,
            int numVertices, int startIndex, int primitiveCount)
        {
            // The vertex and index arguments are ignored; the trace names only the primitive count
            // and the effect set between Begin and End.
            Renderer.Draw(Renderer.Active, "primitives " + primitiveCount);
        }
    }

    // Writes the trace: per draw, the frame, the viewport, the effect and its technique, what is
    // drawn, and each effect parameter whose value changed since that effect's previous draw.
    internal static class Renderer
    {
        internal static int Frame;
        internal static GraphicsDevice Device;
        internal static Effect Active;

        internal static void Draw(Effect effect, string what)
        {
            Viewport v = Device.Viewport;
            StringBuilder line = new StringBuilder("frame " + Frame + " viewport " + v.X + "," + v.Y + "," + v.Width + "," + v.Height);
            line.Append(" effect " + effect.Name);
            if (effect.CurrentTechnique != null) line.Append(" technique " + effect.CurrentTechnique.Name);
            line.Append(" " + what);
            foreach (EffectParameter parameter in effect.Parameters.all)
            {
                if (Equals(parameter.value, parameter.drawn)) continue;
                line.Append(" " + parameter.Name + "=" + Format(parameter.value));
                parameter.drawn = parameter.value;
            }
            Console.Out.WriteLine(line);
        }

        // Vectors as x,y,z; a matrix as its translation row M41,M42,M43.
        internal static string Format(object value)
        {
            if (value is float) return Format((double)(float)value);
            if (value is double) return (Math.Round((double)value, 3) + 0.0).ToString("0.###", CultureInfo.InvariantCulture);  // never -0
            if (value is Vector3) { Vector3 v = (Vector3)value; return Format(v.X) + "," + Format(v.Y) + "," + Format(v.Z); }
            if (value is Vector4) { Vector4 v = (Vector4)value; return Format(v.X) + "," + Format(v.Y) + "," + Format(v.Z) + "," + Format(v.W); }
            if (value is Matrix) { Matrix m = (Matrix)value; return Format(m.M41) + "," + Format(m.M42) + "," + Format(m.M43); }
            if (value is float[]) return string.Join(",", ((float[])value).Select(f => Format(f)));
            if (value is Texture2D) return ((Texture2D)value).Name;
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class VertexElement { }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public const int SizeInBytes = 32;
        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }

    public class VertexStream
    {
        /// <summary>
        /// Ignores its arguments; XNA binds the buffer as this stream's vertex source.
        /// </summary>
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) { }
    }

    public class VertexBuffer
    {
        object uploaded;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, ResourceUsage usage, ResourceManagementMode mode) { }

        // Every upload after the first writes the index and position of each vertex that changed.
        public void SetData<T>(T[] data)
        {
            T[] previous = uploaded as T[];
            for (int i = 0; previous != null && i < data.Length; i++)
            {
                if (i < previous.Length && EqualityComparer<T>.Default.Equals(previous[i], data[i])) continue;
                object vertex = data[i];
                string position = vertex is VertexPositionNormalTexture ? Renderer.Format(((VertexPositionNormalTexture)vertex).Position) : Renderer.Format(vertex);
                Console.Out.WriteLine("frame " + Renderer.Frame + " vertex " + i + " position=" + position);
            }
            uploaded = data.Clone();
        }
    }

    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, ResourceUsage usage, ResourceManagementMode mode, IndexElementSize elementSize) { }
        /// <summary>
        /// Ignores the indices; XNA copies them into the buffer.
        /// </summary>
        public void SetData<T>(T[] data) { }
    }

    public class Texture2D
    {
        readonly Color[] pixels;
        internal readonly string Name;
        public int Height { get; private set; }

        internal Texture2D(string name, int height, Color[] pixels)
        {
            Name = name;
            Height = height;
            this.pixels = pixels;
        }

        // Row by row from the top left; the array must hold every pixel.
        public void GetData<T>(T[] data) { Array.Copy(pixels, data, pixels.Length); }

        // The stand-in renders nothing, so there is no image to save.
        public void Save(string filename, ImageFileFormat format) { }
    }

    public class RenderTarget2D
    {
        readonly int width, height;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality) : this(graphicsDevice, width, height, numberLevels, format) { }

        /// <summary>
        /// Each call makes a new texture of default-valued pixels named RenderTarget2D; XNA returns
        /// what was rendered into the target.
        /// </summary>
        public Texture2D GetTexture() { return new Texture2D("RenderTarget2D", height, new Color[width * height]); }
    }

    public class SpriteBatch : IDisposable
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        /// <summary>
        /// Draws nothing and, unlike the other draws here, writes no trace; XNA queues the sprite
        /// for drawing.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void End() { }
        public void Dispose() { }
    }
}
