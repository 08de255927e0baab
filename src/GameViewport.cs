/*
 * Declares an empty viewport class that holds no state or behaviour.
 */
namespace TerrainPrototype {
    class GameViewport {
        public GameViewport() {
        }
    }
}
