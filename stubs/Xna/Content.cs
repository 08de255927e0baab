// Stand-in for XNA Framework 1.0's content pipeline, effects and models. Assets are read from the
// executable's folder by name only: a model's frames, meshes and animation sets from its .x file,
// an effect's top-level parameters and its techniques with their passes from its .fx file. Nothing
// here compiles or runs a shader; drawing writes the renderer's trace.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StbImageSharp;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectPool { }

    public class EffectParameter
    {
        internal readonly string Name;
        internal object value, drawn;
        internal EffectParameter(string name) { Name = name; }

        public void SetValue(bool value) { this.value = value; }
        public void SetValue(float value) { this.value = value; }
        public void SetValue(float[] value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Vector4 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Texture2D value) { this.value = value; }
    }

    public class EffectParameterCollection
    {
        internal readonly List<EffectParameter> all = new List<EffectParameter>();
        // Null for a name the effect lacks, as in XNA.
        public EffectParameter this[string name] { get { return all.Find(p => p.Name == name); } }
    }

    public class EffectPass
    {
        /// <summary>
        /// Does nothing; in XNA, beginning a pass applies that pass's render states and shaders to
        /// the device.
        /// </summary>
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        internal readonly string Name;
        public List<EffectPass> Passes { get; private set; }
        internal EffectTechnique(string name) { Name = name; Passes = new List<EffectPass>(); }
    }

    public class EffectTechniqueCollection
    {
        internal readonly List<EffectTechnique> all = new List<EffectTechnique>();
        public EffectTechnique this[string name] { get { return all.Find(t => t.Name == name); } }
    }

    public class Effect
    {
        internal readonly string Name;
        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        internal Effect(string name)
        {
            Name = name;
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
        }

        // Primitives drawn between Begin and End are drawn with this effect.
        public void Begin() { Renderer.Active = this; }
        public void End() { Renderer.Active = null; }

        internal static Effect Read(string name, string text)
        {
            Effect effect = new Effect(name);
            string topLevel = text, outer;
            while ((outer = Regex.Replace(topLevel, @"\{[^{}]*\}", "")) != topLevel) topLevel = outer;
            // Unlike XNA, which compiles the effect, parameters come from the source text: the
            // loop above strips brace blocks from the innermost out until none remain, so only
            // top-level declarations shaped "type name;" or "type name : ...;", "= ...;", "< ...;"
            // are found.
            foreach (Match declaration in Regex.Matches(topLevel, @"\w+\s+(\w+)\s*(?:[:=<][^;]*)?;"))
                effect.Parameters.all.Add(new EffectParameter(declaration.Groups[1].Value));
            foreach (Match technique in Regex.Matches(text, @"\btechnique\s+(\w+)\s*\{"))
            {
                EffectTechnique read = new EffectTechnique(technique.Groups[1].Value);
                foreach (Match pass in Regex.Matches(ContentManager.Block(text, technique.Index + technique.Length), @"\bpass\s+\w+"))
                    read.Passes.Add(new EffectPass());
                effect.Techniques.all.Add(read);
            }
            effect.CurrentTechnique = effect.Techniques.all.FirstOrDefault();
            return effect;
        }
    }

    // World and AmbientLightColor are parameters, so the trace shows where a model is drawn.
    public class BasicEffect : Effect
    {
        /// <summary>
        /// These are plain properties here, while in XNA View, Projection and Texture set effect
        /// parameters, so they never show in the trace.
        /// </summary>
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Texture2D Texture { get; set; }
        public Matrix World { get { return (Matrix)Parameters["World"].value; } set { Parameters["World"].SetValue(value); } }
        public Vector3 AmbientLightColor { get { return (Vector3)Parameters["AmbientLightColor"].value; } set { Parameters["AmbientLightColor"].SetValue(value); } }

        public BasicEffect(GraphicsDevice device, EffectPool effectPool) : base("BasicEffect")
        {
            Parameters.all.Add(new EffectParameter("World") { value = Matrix.Identity });
            Parameters.all.Add(new EffectParameter("AmbientLightColor") { value = new Vector3() });
        }

        /// <summary>
        /// Does nothing, whereas XNA switches on three directional lights with default colors and
        /// directions.
        /// </summary>
        public void EnableDefaultLighting() { }
    }

    public class ModelMeshPart
    {
        public Effect Effect { get; set; }
    }

    public class ModelMesh
    {
        readonly Model model;
        internal readonly string Name;
        public List<ModelMeshPart> MeshParts { get; private set; }
        public IEnumerable<Effect> Effects { get { return MeshParts.Select(part => part.Effect); } }

        internal ModelMesh(Model model, string name)
        {
            this.model = model;
            Name = name;
            // Each mesh gets one part with a fresh BasicEffect whatever the file's materials,
            // while XNA builds a part per material subset.
            MeshParts = new List<ModelMeshPart> { new ModelMeshPart { Effect = new BasicEffect(null, null) } };
        }

        public void Draw() { Draw(""); }

        internal void Draw(string note)
        {
            foreach (ModelMeshPart part in MeshParts)
                Renderer.Draw(part.Effect, "model " + model.Name + " mesh " + Name + note);
        }
    }

    public class Model
    {
        internal readonly string Name;
        public List<ModelMesh> Meshes { get; private set; }
        internal readonly List<string> Frames = new List<string>();
        internal readonly Dictionary<string, double> AnimationSets = new Dictionary<string, double>();  // length in seconds, 0 if none

        internal Model(string name)
        {
            Name = name;
            Meshes = new List<ModelMesh>();
        }

        internal static Model Read(string name, string text)
        {
            Model model = new Model(name);
            Match ticks = Regex.Match(text, @"AnimTicksPerSecond\s*\{\s*(\d+)");
            double ticksPerSecond = ticks.Success ? double.Parse(ticks.Groups[1].Value, CultureInfo.InvariantCulture) : 4800;
            foreach (Match template in Regex.Matches(text, @"\b(Frame|Mesh|AnimationSet)\s+(\w*)\s*\{"))
            {
                string id = template.Groups[2].Value;
                if (template.Groups[1].Value == "Frame") model.Frames.Add(id);
                else if (template.Groups[1].Value == "Mesh") model.Meshes.Add(new ModelMesh(model, id));
                else
                {
                    // The clip lasts until its last animation key ("time;count;values;;").
                    double length = 0;
                    foreach (Match key in Regex.Matches(ContentManager.Block(text, template.Index + template.Length), @"(?m)^[ \t]*(\d+);[ \t]*\d+;"))
                        length = Math.Max(length, double.Parse(key.Groups[1].Value, CultureInfo.InvariantCulture) / ticksPerSecond);
                    model.AnimationSets[id] = length;
                }
            }
            return model;
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) { }

        // Reads the asset from the executable's folder: Texture2D from .png, Model from .x, Effect
        // from .fx. Each asset is loaded once and shared, as in XNA.
        public T Load<T>(string assetName)
        {
            object asset;
            if (loaded.TryGetValue(assetName, out asset)) return (T)asset;
            // XNA reads a compiled .xnb file for every asset type; here the extension follows T,
            // and any T other than Texture2D or Model is read as an .fx file.
            string extension = typeof(T) == typeof(Texture2D) ? ".png" : typeof(T) == typeof(Model) ? ".x" : ".fx";
            string path = Path.Combine(AppContext.BaseDirectory, assetName + extension);
            if (!File.Exists(path)) throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            if (typeof(T) == typeof(Texture2D))
            {
                ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
                Color[] pixels = new Color[image.Width * image.Height];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = new Color(image.Data[4 * i], image.Data[4 * i + 1], image.Data[4 * i + 2], image.Data[4 * i + 3]);
                asset = new Texture2D(assetName, image.Height, pixels);
            }
            else
            {
                string text = Regex.Replace(File.ReadAllText(path), @"//.*|/\*[\s\S]*?\*/", "");  // without comments
                if (typeof(T) == typeof(Model)) asset = Model.Read(assetName, text);
                else asset = Effect.Read(assetName, text);
            }
            loaded[assetName] = asset;
            return (T)asset;
        }

        /// <summary>
        /// Only forgets the cached assets; XNA's Unload also disposes them.
        /// </summary>
        public void Unload() { loaded.Clear(); }

        // The text from just inside an opening brace to its matching closing brace.
        internal static string Block(string text, int start)
        {
            int end = start;
            for (int depth = 1; end < text.Length && depth > 0; end++)
                depth += text[end] == '{' ? 1 : text[end] == '}' ? -1 : 0;
            return text.Substring(start, end - start);
        }
    }
}
