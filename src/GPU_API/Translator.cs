/*
 * Declares a class whose constructor, addObject, clamp and unclamp do nothing when called.
 */
namespace TerrainPrototype.GPU_API
{
    class Translator
    {
        public Translator()
        {

        }

        public void addObject()
        {

        }

        public void clamp()
        {

        }

        public void unclamp()
        {

        }
    }
}
