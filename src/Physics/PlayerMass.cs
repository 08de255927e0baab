/*
 * Builds a player mass that starts at rest at the origin, with all acceleration, velocity and both
 * locations zeroed.
 */
using Microsoft.Xna.Framework;

namespace TerrainPrototype.Physics {
	class PlayerMass : Mass {
		public PlayerMass() {
			this.linAccel = new Vector3(0f);
			this.angAccel = new Vector3(0f);
			this.linVeloc = new Vector3(0f);
			this.angVeloc = new Vector3(0f);
			this.currLocation = new Vector3(0f);
			this.lastLocation = new Vector3(0f);
		}
	}
}
