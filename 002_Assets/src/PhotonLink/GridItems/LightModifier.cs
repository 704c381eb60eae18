using System.Collections.Generic;

using UnityEngine;
using StemFramework.Analytics;

using PhotonLink.Data;

namespace PhotonLink.GridItems
{
    /// <summary>
    /// Abstract class for GridItems that accept a input ray to output another ray
    /// </summary>
    abstract class LightModifier : GridItem
    {
        /// <summary>
        /// Gets and sets the Data of the Modifier
        /// </summary>
        public LightModifierData Data { get; protected set; }
        
        /// <summary>
        /// Called when the player clicks on the gridItem.
        /// </summary>
        public virtual void OnTouched()
        {
            // Position is logged as "row, col", for example "2, 3".
            AnalyticsManager.Instance.LogEvent(AnalyticsEventList.Instance.ModifierTap(Data.name, RowIndex.ToString() + ", " + ColIndex.ToString()));
            AchievementManager.Instance.LightModifierAchievement(gameObject);
        }

        /// <summary>
        /// Sets the input of the grid item.
        /// </summary>
        /// <param name="lightRay">The input light ray object.</param>
        /// <returns>True if a input is successfully set.</returns>
        protected abstract bool SetInput(LightRay lightRay);

        /// <summary>
        /// Sets the output of the grid item
        /// </summary>
        /// <param name="lightRay">The output light ray object.</param>
        protected abstract void SetOutput(LightRay lightRay);
        
        /// <summary>
        /// Called when the grid item is picked by the player.
        /// </summary>
        public abstract void OnPicked();

        /// <summary>
        /// Gets and sets whether this grid item should not be pickable by the player
        /// </summary>
        public bool Static { get; set; }

        /// <summary>
        /// Gets and sets whether this grid item is activated (light has entered the grid item).
        /// </summary>
        public bool Activated { get; protected set; }

        // Input lights to the LightFilter
        protected List<LightRay> incidentLights = null;
        /// <summary>
        /// This list runs parallel to incidentLights: entry i is the orientation ray i had when
        /// recorded. Both lists must always be added to and removed from together.
        /// </summary>
        protected List<GridItemOrientation> incidentLightsImpactOrientation = null;
        protected bool incidentLightsDirty = false;

        // Flag whether this modifier is deactivating
        protected bool deactivating = false;

        /// <summary>
        /// Called before Start().  See Order of Execution for further information.
        /// </summary>
        protected override void Awake()
        {
            // Data exists only after this runs, so subclasses must call it before touching Data.
            incidentLights = new List<LightRay>();
            incidentLightsImpactOrientation = new List<GridItemOrientation>();
            
            Data = new LightModifierData();
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        protected override void Update()
        {
            // Check if any of the incident light rays have ended or changed
            for (int i = 0; i < incidentLights.Count; i++)
            {
                // An incident ray is dropped when it is destroyed (Unity's == null also holds
                // then), has gained a next ray, or has changed orientation. Entries are nulled
                // here and removed after the loop, so indices stay aligned with the orientation
                // list.
                if (incidentLights[i] == null || incidentLights[i].NextLightRay != null || incidentLights[i].data.orientation != incidentLightsImpactOrientation[i])
                {
                    incidentLights[i] = null;
                    incidentLightsDirty = true;
                }
            }

            // Remove the incident light rays that have been destroyed
            if (incidentLightsDirty)
            {
                incidentLightsDirty = false;
                incidentLights.RemoveAll(lr => lr == null);
                // After compaction, orientations are rebuilt from the surviving rays' current
                // data.
                incidentLightsImpactOrientation.Clear();
                
                for (int i = 0; i < incidentLights.Count; i++)
                    incidentLightsImpactOrientation.Add(incidentLights[i].data.orientation);
            }
        }

        /// <summary>
        /// Add an incident light ray to this light filter.
        /// </summary>
        /// <param name="lightRay">The LightRay to add to this light filter.</param>
        protected void AddIncidentLight(LightRay lightRay)
        {
            // A ray already recorded is ignored. A new ray has its path deactivated and is reset
            // and re-emitted before it is recorded.
            LightRay lr = incidentLights.Find(ray => ray == lightRay);

            if (lr == null)
            {
                DeactivateLightPath(lightRay);
                lightRay.Reset();
                lightRay.Emit(); 
                incidentLights.Add(lightRay);
                incidentLightsImpactOrientation.Add(lightRay.data.orientation);
            }

        }

        /// <summary>
        /// Removes a LightRay from this light filter's InputLight list.
        /// </summary>
        /// <param name="inputLR">The LightRay to remove.</param>
        protected void RemoveInputLightFromIncidentLights(LightRay inputLR)
        {
            int i = incidentLights.FindIndex(lr => lr == inputLR);
            // A ray that is not recorded is ignored.
            if (i < 0)
                return;
            
            incidentLights.RemoveAt(i);
            incidentLightsImpactOrientation.RemoveAt(i);
        }

        /// <summary>
        /// Clear out the incident lights.
        /// </summary>
        protected void ClearIncidentLights()
        {
            // Every incident ray is reset and re-emitted before both lists are cleared.
            for (int i = 0; i < incidentLights.Count; ++i)
            {
                incidentLights[i].Reset();

                incidentLights[i].Emit();
            }

            incidentLights.Clear();
            incidentLightsImpactOrientation.Clear();
        }
    }
}
