/*
 * Shows or hides a tracked target's child content whenever Vuforia reports that the target's
 * status has changed. Start finds the TrackableBehaviour on the same object and registers this
 * handler with it. From then on, OnTrackableStateChanged is called back on every change. DETECTED
 * and TRACKED count as found and switch renderers, colliders and WireframeBehaviour components on
 * across all children. Every other status switches them off.
 */
using UnityEngine;

namespace Vuforia
{
    public class WireframeTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        TrackableBehaviour mTrackableBehaviour;

        /// <summary>
        /// Without a TrackableBehaviour on this object nothing gets registered, so the callbacks
        /// never arrive and the children keep whatever enabled state they start with.
        /// </summary>
        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Only the new status is checked and previousStatus is ignored, so a repeated found or
            // lost report simply applies the same state again.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        private void OnTrackingFound()
        {
            // Passing true includes children on inactive objects, so their components are switched
            // as well.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            WireframeBehaviour [] wireframeBehaviours = GetComponentsInChildren <WireframeBehaviour>(true);
            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }

            // Enable wireframe behaviours:
            foreach (WireframeBehaviour component in wireframeBehaviours) {
                component.enabled = true; 
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");

        }

        private void OnTrackingLost()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            WireframeBehaviour[] wireframeBehaviours = GetComponentsInChildren<WireframeBehaviour>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            // Disable wireframe behaviours:
            foreach (WireframeBehaviour component in wireframeBehaviours)
            {
                component.enabled = false;
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
    }
}
