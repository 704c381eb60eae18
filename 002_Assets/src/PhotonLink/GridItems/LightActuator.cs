using UnityEngine;
using PhotonLink.Data;

namespace PhotonLink.GridItems
{
    /// <summary>
    /// Represents a grid item when set on the game board as a light actuator; end of a light path.
    /// </summary>
    abstract class LightActuator : GridItem
    {
        /// <summary>
        /// Gets and sets whether the actuator has been activated by a light ray.
        /// </summary>
        public bool Activated { get; protected set; } 

        /// <summary>
        /// Gets and sets the type of light actuator.
        /// </summary>
        public LightActuatorType Type { get; protected set; }

        /// <summary>
        /// Gets and sets whether this light actuator has been turned on.
        /// </summary>
        public bool IsOn { get; protected set; }

        public virtual void TurnOn()
        {
            // The achievement report runs on every call, not only on the first activation.
            Activated = true;
            AchievementManager.Instance.LightActuatorAchievement(gameObject);
        }

        /// <summary>
        /// Only Activated is cleared here; IsOn is set by neither TurnOn nor TurnOff.
        /// </summary>
        public virtual void TurnOff()
        {
            Activated = false;
        }

        /// <summary>
        /// Sets the input to the light actuator.
        /// </summary>
        /// <param name="lightRay">The input light ray object.</param>
        /// <returns>True if a input is successfully set.</returns>
        protected abstract bool SetInput(LightRay lightRay);

        /// <summary>
        /// Sets the output of the light actuator.
        /// </summary>
        /// <param name="lightRay">The output light ray object.</param>
        protected abstract void SetOutput(LightRay lightRay);
    }
}
