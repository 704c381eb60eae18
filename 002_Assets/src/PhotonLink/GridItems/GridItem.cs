using UnityEngine;

using PhotonLink.Data;

namespace PhotonLink.GridItems
{
    /// <summary>
    /// Base class for every item that can be placed on a tile of the level grid.
    /// </summary>
    abstract class GridItem : MonoBehaviour
    {
        // Delay before a grid item deactivates.
        protected const float _DEACTIVATE_DELAY = 0f;

        // Number of possible orientations of a grid item.
        private const int _ORIENTATION_COUNT = 4;

        // Particles played on activation and on incompatible light.
        public ParticleSystem activationParticles;
        public ParticleSystem incompatibleParticles;

        // Name of the activation animation state.
        public string animationStateName;

        // Current orientation of the grid item.
        private GridItemOrientation _orientation = GridItemOrientation.Rot0;

        // Flag whether the incompatible particles are playing.
        private bool _incompatibleParticlesPlaying = false;

        /// <summary>
        /// Gets and sets the activation animation state.
        /// </summary>
        public AnimationState ActivationAnimation { private get; set; }

        /// <summary>
        /// Gets and sets the row of the tile holding this grid item.
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Gets and sets the column of the tile holding this grid item.
        /// </summary>
        public int ColIndex { get; set; }

        /// <summary>
        /// Gets and sets the orientation of the grid item, rotating its transform.
        /// </summary>
        public GridItemOrientation Orientation
        {
            get
            {
                return _orientation;
            }
            protected set
            {
                _orientation = value;
                // Each orientation is a quarter turn about the Y axis. A value outside the four
                // cases changes the stored orientation but leaves the transform as it was.
                switch (_orientation)
                {
                    case GridItemOrientation.Rot0:
                        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                        break;
                    case GridItemOrientation.Rot90:
                        transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                        break;
                    case GridItemOrientation.Rot180:
                        transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                        break;
                    case GridItemOrientation.Rot270:
                        transform.rotation = Quaternion.Euler(0f, 270f, 0f);
                        break;
                }
            }
        }

        /// <summary>
        /// Called before Start().  See Order of Execution for further information.
        /// </summary>
        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Start is called on the frame when the script is enabled.
        /// </summary>
        protected virtual void Start()
        {
            // Without an Animation component ActivationAnimation stays null, and the animation
            // helpers below then do nothing.
            if (GetComponent<Animation>() != null)
            {
                // Turned off so the activation clip plays only when PlayActivationAnimation asks
                // for it, not when the object loads.
                GetComponent<Animation>().playAutomatically = false;
                ActivationAnimation = GetComponent<Animation>()[animationStateName];
            }
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        protected virtual void Update()
        {
        }

        /// <summary>
        /// Frees the tile holding this grid item.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // The collider is disabled first so the item being destroyed no longer takes part in
            // collision or raycast checks.
            GetComponent<Collider>().enabled = false;

            GridTile tile = null;
            Transform parent = transform.parent;
            if (parent != null)
                tile = parent.GetComponent<GridTile>();

            // The parent tile is tried first. The grid lookup by RowIndex and ColIndex is the
            // fallback when the item is not parented to a tile.
            if (tile == null)
                tile = GameManager.Instance.levelGrid.GetComponent<LevelGrid>().GetTile(RowIndex, ColIndex).GetComponent<GridTile>();

            // The tile is cleared only if it still holds this item, so a tile already given to
            // another item keeps that item.
            if (tile != null && tile.GridItem != null && tile.GridItem.Equals(this))
            {
                tile.Vacant = true;
                tile.GridItem = null;
            }
        }

        /// <summary>
        /// Called when the light emits an input ray to the grid item.
        /// </summary>
        /// <param name="lightRay">The input light ray object</param>
        public virtual void OnLightEnter(LightRay lightRay)
        {
        }

        /// <summary>
        /// Gets the directions and color of the light leaving this grid item.
        /// </summary>
        public virtual void GetOutputInformation(bool inUse, LightPathDirection inputDirection, PhotonType inputColor, out LightPathDirection[] outputDirs, out PhotonType outputColor)
        {
            // By default the item sends no light on: it always returns a single None direction,
            // never an empty array, and the color passes through unchanged.
            LightPathDirection[] dirs = new LightPathDirection[1];
            dirs[0] = LightPathDirection.None;
            outputDirs = dirs;
            outputColor = inputColor;
        }

        /// <summary>
        /// Sets the orientation the grid item starts with.
        /// </summary>
        /// <param name="initialOrientation">The starting orientation.</param>
        public void SetInitialOrientation(GridItemOrientation initialOrientation = GridItemOrientation.Rot0)
        {
            Orientation = initialOrientation;
        }

        /// <summary>
        /// Rotates the grid item to the next orientation.
        /// </summary>
        protected void SwitchOrientation()
        {
            int orientation = (int)Orientation;
            orientation++;
            // This relies on the orientations having the integer values 0 to 3 in turning order.
            // For example, 3 steps to 4, which wraps back to 0.
            orientation = orientation < _ORIENTATION_COUNT ? orientation : 0;
            Orientation = (GridItemOrientation)orientation;
        }

        /// <summary>
        /// Deactivates the grid item the light ray continues into.
        /// </summary>
        /// <param name="lightRay">The light ray whose path is deactivated.</param>
        protected void DeactivateLightPath(LightRay lightRay)
        {
            // Only the next item on the path is deactivated here. Items further along are reached
            // only through that item's own DeActivate.
            LightRay nextLightRay = lightRay.NextLightRay;
            if (nextLightRay != null)
            {
                GridItem gridItem = nextLightRay.transform.parent.GetComponent<GridItem>();
                if (gridItem)
                    gridItem.DeActivate(nextLightRay);
            }

            // Both particle systems are stopped whether or not a next ray exists.
            StopActivateParticle();
            StopIncompatibleParticle();
        }

        /// <summary>
        /// Plays the activation particles.
        /// </summary>
        protected void PlayActivateParticle()
        {
            if (activationParticles != null)
                activationParticles.Play();
        }

        /// <summary>
        /// Stops the activation particles.
        /// </summary>
        protected void StopActivateParticle()
        {
            if (activationParticles != null)
                activationParticles.Stop();
        }

        /// <summary>
        /// Plays the incompatible particles if they are not already playing.
        /// </summary>
        protected void PlayIncompatibleParticle()
        {
            // The flag makes repeated calls do nothing until StopIncompatibleParticle clears it.
            if (incompatibleParticles != null && !_incompatibleParticlesPlaying)
            {
                incompatibleParticles.Play();
                _incompatibleParticlesPlaying = true;
            }
        }

        /// <summary>
        /// Stops the incompatible particles.
        /// </summary>
        protected void StopIncompatibleParticle()
        {
            if (incompatibleParticles != null)
            {
                incompatibleParticles.Stop();
                _incompatibleParticlesPlaying = false;
            }
        }

        /// <summary>
        /// Plays the activation animation forwards (1) or backwards (-1).
        /// </summary>
        /// <param name="direction">The play direction.</param>
        protected void PlayActivationAnimation(int direction)
        {
            if (ActivationAnimation != null)
            {
                // Playing backwards from time 0 would end at once. Jumping to 1 makes the reverse
                // run over the whole clip.
                if (direction == -1 && ActivationAnimation.normalizedTime == 0f)
                    ActivationAnimation.normalizedTime = 1f;

                // The direction becomes the speed, so 1 plays forwards and -1 backwards; any other
                // value scales the speed as well.
                ActivationAnimation.speed = direction;
                GetComponent<Animation>().Play();
            }
        }

        /// <summary>
        /// Gets the progress of the activation animation.
        /// </summary>
        /// <returns>The progress between 0 and 1.</returns>
        protected float GetAnimationProgress()
        {
            // For example, 0.5 seconds into a 2 second clip gives 0.25.
            if (ActivationAnimation != null)
                return ActivationAnimation.time / ActivationAnimation.length;

            return 0f;
        }

        /// <summary>
        /// Deactivate the grid item.
        /// </summary>
        /// <param name="outputLight">The outgoing light ray object.</param>
        public virtual void DeActivate(LightRay outputLight = null)
        {
            // The base version ignores outputLight and only rewinds the activation animation.
            PlayActivationAnimation(-1);
        }
    }
}
