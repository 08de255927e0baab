/*
 * A GameObject subtype that adds nothing to the base class.
 */
namespace TerrainPrototype.GameObjects
{
    class Prop : GameObject
    {
        public Prop() : base()
        {

        }
    }
}
