// Stand-in for the Vuforia AR plug-in's trackables: there is no camera tracking, the host reports a target found or lost.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND = -1, UNKNOWN = 0, UNDEFINED = 1, DETECTED = 2, TRACKED = 3, EXTENDED_TRACKED = 4 }

        [SerializeField] protected string mTrackableName = "";
        protected Status mStatus = Status.UNKNOWN;
        readonly List<ITrackableEventHandler> mTrackableEventHandlers = new List<ITrackableEventHandler>();

        public string TrackableName
        {
            get { return mTrackableName; }
            internal set { mTrackableName = value; }
        }

        public Status CurrentStatus
        {
            get { return mStatus; }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            mTrackableEventHandlers.Add(trackableEventHandler);
            trackableEventHandler.OnTrackableStateChanged(Status.UNKNOWN, mStatus);
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            return mTrackableEventHandlers.Remove(trackableEventHandler);
        }

        public void OnTrackerUpdate(Status newStatus)
        {
            Status previous = mStatus;
            mStatus = newStatus;
            if (previous == newStatus) return;
            foreach (ITrackableEventHandler handler in mTrackableEventHandlers.ToArray())
                handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public abstract class WordAbstractBehaviour : TrackableBehaviour
    {
    }

    // Draws a target's wireframe in the real plug-in; here only its enabled state matters.
    public class WireframeBehaviour : MonoBehaviour
    {
        public Material lineMaterial;
        public bool ShowLines = true;
        public Color LineColor = Color.green;
    }
}
