using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.ParticleSystem
{
    /// <summary>
    /// Spreads particles evenly over time at a fixed rate, carrying the unspent fraction of a frame
    /// into the next update so the rate holds at any frame rate.
    /// </summary>
    class cParticleEmitter
    {
        cParticleSystem particleSystem;

        float timeBetweenParticles;
   

        Vector3 previousPosition;

        float timeLeftOver;
   

        public cParticleEmitter(cParticleSystem particleSystem,
                                            float particlesPerSecond,
                                            Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
       
            // A rate of zero gives an infinite interval, so no particle is ever emitted; a
            // negative rate makes the loop below never end.
            timeBetweenParticles = 1.0f / particlesPerSecond;


            // Record the initial emitter position.
            previousPosition = initialPosition;


        }

        public int ParticlesPerSecond
        {
            set
            {
                timeBetweenParticles = 1.0f / value;
            }
        }




        /// <summary>
        /// Velocity is taken from the emitter's own movement; with elapsed zero nothing is emitted
        /// but the position is still recorded.
        /// </summary>
        public void update(float elapsed, Vector3 newPosition)
        {
            if (elapsed > 0)
            {
                Vector3 velocity = (newPosition - previousPosition) / elapsed;

                float timeToSpend = timeLeftOver + elapsed;
                // Starts behind zero by the leftover time, so the first particle lands where the
                // previous frame's schedule put it. Example: 10/s, leftover 0.05, elapsed 0.1:
                // particles at 0.05 and 0.15? No, at currentTime 0.05 only, leaving 0.05.
                float currentTime = -timeLeftOver;


                // If we had any time left over that we didn't use during the
                // previous update, start the synthesis loop from that point.
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // Work out where in the current time step to launch the
                    // particle, interpolating between the previous and current
                    // emitter position values.
                    float mu = currentTime / elapsed;

                    Vector3 position;



                    // mu runs from 0 to 1 across the frame, so fast emitters leave an even trail
                    // instead of clumps at the new position.
                    position = Vector3.Lerp(previousPosition, newPosition, mu);
                 
                    // Create the particle.

                    particleSystem.AddParticle(position, velocity);

                }

                // Store any time we didn't use, so it can be part of the
                // next update.
               
                    timeLeftOver = timeToSpend;
               

            }

            previousPosition = newPosition;

         
        }

        /// <summary>
        /// Same timing as above but every particle starts at the new position with the given
        /// velocity, with no interpolation.
        /// </summary>
        public void update(float elapsed, Vector3 newPosition, Vector3 velocity)
        {
            if (elapsed > 0)
            {


                float timeToSpend = timeLeftOver + elapsed;
                float currentTime = -timeLeftOver;



                // If we had any time left over that we didn't use during the
                // previous update, start the synthesis loop from that point.
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                   






                    // Create the particle.

                    particleSystem.AddParticle(newPosition, velocity);

                }

                // Store any time we didn't use, so it can be part of the
                // next update.

                timeLeftOver = timeToSpend;


            }

           
        }
    }
}
