// Stand-in for the Slate cutscene asset: a cutscene whose time runs each frame while it plays and which stops
// by itself at its end (or at once, at its end, when skipped); its groups (actor, tracks), the tracks' clips,
// and the clip kinds whose targets CutsceneObjectLinker saves and restores. Clips are kept as data: nothing
// is animated. Groups, tracks and clips are components on objects under the cutscene, as in the asset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Slate
{
    public class Cutscene : MonoBehaviour
    {
        public enum StopMode { Skip }

        public float length;
        public List<CutsceneGroup> groups = new List<CutsceneGroup>();

        public bool isActive { get; private set; }
        public float currentTime { get; set; }
        public float playTimeEnd { get { return length; } }
        public float remainingTime { get { return playTimeEnd - currentTime; } }

        public void Play()
        {
            currentTime = 0f;
            isActive = true;
        }

        public void Stop(StopMode mode)
        {
            currentTime = playTimeEnd;
            isActive = false;
        }

                void Update()
        {
            if (!isActive)
                return;
            currentTime += Time.deltaTime;
            if (currentTime >= playTimeEnd)
                Stop(StopMode.Skip);
        }
    }

    public class CutsceneGroup : MonoBehaviour
    {
        public GameObject actor;
        public List<CutsceneTrack> tracks = new List<CutsceneTrack>();
    }

    public class CutsceneTrack : MonoBehaviour
    {
        public List<ActionClip> actions = new List<ActionClip>();
    }

    public abstract class ActionClip : MonoBehaviour { }

    [Serializable]
    public class PositionParameter
    {
        public Transform transform;
    }
}

namespace Slate.ActionClips
{
    public class SubCutscene : ActionClip
    {
        public Cutscene cutscene;
    }

    public class MatchTransformsToTarget : ActionClip
    {
        public Transform targetObject;
    }

    public class LookAt : ActionClip
    {
        public PositionParameter targetPosition = new PositionParameter();
    }
}
