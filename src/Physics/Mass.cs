/*
 * Holds a point mass's kinematic state: current and previous locations, linear and angular
 * acceleration and velocity, and a constant mass of 100. UpdateLocation moves the current location
 * into the previous slot before storing the new one.
 */
using Microsoft.Xna.Framework;

namespace TerrainPrototype.Physics
{
    class Mass
    {
        public double timeStamp = 0;
        public Vector3 currLocation = new Vector3(0.0f);
        public Vector3 lastLocation = new Vector3(0.0f);
        Vector3 currDirection = new Vector3(0.0f);
        public void UpdateLocation(Vector3 CurrentLocation)
        {
            this.lastLocation = this.currLocation;
            this.currLocation = CurrentLocation;
        }
        const double mass = 100;
        public Vector3 linAccel = new Vector3(0.0f);
        public Vector3 angAccel = new Vector3(0.0f);
        public Vector3 linVeloc = new Vector3(0.0f);
        public Vector3 angVeloc = new Vector3(0.0f);
        public double GetMass()
        {
            return mass;
        }
        public Vector3 CurrentDirection()
        {
            // The result is the displacement between the last two updates and is not normalized.
            // For example, updates to (0,0,0) then (1,2,0) give (1,2,0). Before any update it is
            // zero.
            return this.currLocation - this.lastLocation;
        }

    }
}
