/*
 * Declares a class with only an empty constructor and no state.
 */
namespace TerrainPrototype
{
    class ObjectLibrary
    {
        public ObjectLibrary()
        {

        }
    }
}
