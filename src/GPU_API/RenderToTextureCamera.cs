/*
 * Wraps an offscreen single-level color render target that a caller draws into and then reads back
 * as a texture. The caller binds it with enableCamera, may clear it with clearDevice, draws, then
 * calls disableCamera. develope resolves the target and returns its texture through an out
 * parameter. printQuad can then draw that texture in the screen's top-left corner, and saveToFile
 * can write it to disk. Both constructors also turn off face culling on the shared device, and
 * that setting stays in force for everything drawn later.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace TerrainPrototype.GPU_API
{
    class RenderToTextureCamera
    {
        RenderTarget2D renderTarget;
        
        public RenderToTextureCamera(GraphicsDeviceManager graphics, int width, int height)
        {
            renderTarget = new RenderTarget2D(graphics.GraphicsDevice, width, height, 1, SurfaceFormat.Color);
            // Culling is switched off for the whole device, so back faces of any later geometry
            // are also drawn.
            graphics.GraphicsDevice.RenderState.CullMode = CullMode.None;
        }

        public RenderToTextureCamera(GraphicsDeviceManager graphics, int width, int height, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            renderTarget = new RenderTarget2D(graphics.GraphicsDevice, width, height, 1, SurfaceFormat.Color, multiSampleType, multiSampleQuality);
            graphics.GraphicsDevice.RenderState.CullMode = CullMode.None;
        }

        public void clearDevice(GraphicsDeviceManager graphics)
        {
            // Depth is cleared to 1, the far plane, so an ordinary less-equal depth test passes
            // what is drawn after.
            graphics.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.CornflowerBlue, 1, 0);
        }
        
        public void enableCamera(GraphicsDeviceManager graphics)
        {
            // Binds this object's own target, the one develope resolves.
            graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
        }

        public void disableCamera(GraphicsDeviceManager graphics)
        {
            // Passing null rebinds the back buffer, so later draws go to the screen again.
            graphics.GraphicsDevice.SetRenderTarget(0, null);
        }

        public void develope(GraphicsDeviceManager graphics, out Texture2D textureRenderedTo)
        {
            graphics.GraphicsDevice.ResolveRenderTarget(0);
            // Handed back to the caller through the out parameter.
            textureRenderedTo = renderTarget.GetTexture();
        }

        public void renderData()
        {

        }

        public void printQuad(GraphicsDeviceManager graphics, Texture2D textureRenderedTo)
        {
            using (SpriteBatch renderSprite = new SpriteBatch(graphics.GraphicsDevice))
            {
                // None blending draws the texture opaque, and SaveState restores the device state
                // SpriteBatch changed once End runs.
                renderSprite.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                // The texture is drawn with its top-left corner at the origin and scaled to 0.4,
                // so an 800x600 texture covers 320x240 pixels.
                renderSprite.Draw(textureRenderedTo, new Vector2(0.0f, 0.0f), null, Color.White, 0.0f, new Vector2(0.0f, 0.0f), 0.4f, SpriteEffects.None, 1.0f);
                renderSprite.End();
            }
        }

        public void saveToFile(string filename, Texture2D textureRenderedTo)
        {
            textureRenderedTo.Save(filename, ImageFileFormat.Tga);
        }
    }
}
