/*
 * Groups pairwise handlers between masses, terrain, props and the player, plus a distance method.
 * The constructor and every method have empty bodies, so calling them changes no state.
 */
namespace TerrainPrototype.Physics
{
    class Physics
    {

        public Physics()
        {

        }

        #region CRTP

        public void Update(GameObjects.GameObject om)
        {

        }

        public void particleTerrain(Mass m, GameObjects.Terrain t)
        {

        }

        public void particleProp(Mass m)
        {

        }

        public void particlePlayer(GameObjects.Particle p, GameObjects.PlayerCharacter pc)
        {

        }

        public void propTerrain()
        {

        }

        public void propPlayer()
        {

        }

        public void playerTerrain()
        {

        }

        #endregion

        #region Not CRTP

        public void distance()
        {

        }

        #endregion
    }
}
