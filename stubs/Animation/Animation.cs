// Stand-in for the animation library (namespace Animation), written from its callers: a model's
// animation sets become clips, controllers advance a clip's time, and the animator draws the
// model's meshes at World through the renderer's trace, naming the clip and time it plays.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Animation
{
    public class AnimationClip
    {
        internal readonly string Name;
        internal readonly double Length;  // seconds; 0 when the clip has no keys
        internal AnimationClip(string name, double length) { Name = name; Length = length; }
    }

    public class AnimationController : GameComponent
    {
        internal readonly AnimationClip Clip;
        internal double Time;

        public AnimationController(Game game, AnimationClip clip) : base(game)
        {
            Clip = clip;
            game.Components.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            Time += gameTime.ElapsedGameTime.TotalSeconds;
            if (Clip.Length > 0) Time %= Clip.Length;
        }
    }

    public class BonePose
    {
        public AnimationController CurrentAnimation;
        public AnimationController CurrentBlendAnimation;
    }

    public class ModelAnimator : GameComponent
    {
        public Model Model { get; private set; }
        public Matrix World = Matrix.Identity;
        public readonly Dictionary<string, AnimationClip> Animations = new Dictionary<string, AnimationClip>();
        public readonly List<BonePose> BonePoses = new List<BonePose>();  // one per frame of the model

        public ModelAnimator(Game game, Model model) : base(game)
        {
            Model = model;
            foreach (KeyValuePair<string, double> set in model.AnimationSets) Animations[set.Key] = new AnimationClip(set.Key, set.Value);
            foreach (string frame in model.Frames) BonePoses.Add(new BonePose());
            game.Components.Add(this);
        }

        public void Draw(GameTime gameTime)
        {
            AnimationController playing = BonePoses.Count > 0 ? BonePoses[0].CurrentAnimation : null;
            string note = playing == null ? "" : " clip " + playing.Clip.Name + " time=" + Renderer.Format(playing.Time);
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects) effect.World = World;
                mesh.Draw(note);
            }
        }
    }
}
