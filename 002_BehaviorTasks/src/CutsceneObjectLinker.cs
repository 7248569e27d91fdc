/*
 * Records where a Slate cutscene's scene references point, as transform paths under this object,
 * and reassigns those references from the paths later. SaveLinkerInfos walks the cutscene's groups
 * and their actors, then every track and clip. It stores one path per group actor, and one per
 * clip of the three handled clip types. LoadLinkerInfos reverses this: it resolves each path with
 * TransformLinker and writes the result into the group actor or clip. For clips it calls a setter
 * chosen by reflection from the stored type name. Both directions need the cutscene field
 * assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Slate;
using Slate.ActionClips;

/// <summary>
/// With ExecuteInEditMode, Start also runs in the editor, so saved links are applied there without
/// entering play mode.
/// </summary>
[ExecuteInEditMode]
public sealed
class CutsceneObjectLinker : MonoBehaviour
{
	/// <summary>
	/// Locates a clip by position: groups index, then tracks index in that group, then actions
	/// index in that track. If groups, tracks or clips are reordered after saving, a stored path
	/// lands on a different clip or on none.
	/// </summary>
	[Serializable]
	public class ActionClipIndexInfo
	{
		public int groupIdx;
		public int trackIdx;
		public int actionIdx;

		public ActionClipIndexInfo(int groupIdx, int trackIdx, int actionIdx)
		{
			this.groupIdx = groupIdx;
			this.trackIdx = trackIdx;
			this.actionIdx = actionIdx;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public override bool Equals (object obj)
		{
			return this == (ActionClipIndexInfo)obj;
		}

		/// <summary>
		/// Compares the three indices field by field. A null operand gives false, even when both
		/// are null.
		/// </summary>
		public static bool operator == (ActionClipIndexInfo a, ActionClipIndexInfo b)
		{
			if((object)a == null || (object)b == null) return false;
			return a.groupIdx == b.groupIdx && a.trackIdx == b.trackIdx && a.actionIdx == b.actionIdx;
		}

		public static bool operator != (ActionClipIndexInfo a, ActionClipIndexInfo b)
		{
			return !(a == b);
		}
	}

	/// <summary>
	/// classTypeName is the clip type's full name from _SaveLinkerInfo_Item. path is relative to
	/// the linker's own transform.
	/// </summary>
	[Serializable]
	public class ActionClipLinker
	{
		public string classTypeName;
		public ActionClipIndexInfo indexInfo;
		public string path;

		public ActionClipLinker (string classTypeName, ActionClipIndexInfo indexInfo, string path)
		{
			this.classTypeName = classTypeName;
			this.indexInfo = indexInfo;
			this.path = path;
		}
	}

	/// <summary>
	/// Maps a group index to the path of that group's actor.
	/// </summary>
	[Serializable]
	public class CutsceneGroupActorLinker
	{
		public int groupIdx;
		public string path;

		public CutsceneGroupActorLinker (int groupIdx, string path)
		{
			this.groupIdx = groupIdx;
			this.path = path;
		}
	}

	public Cutscene 							cutscene;
	
	/// <summary>
	/// Each list is replaced as a whole by SaveLinkerInfos and read in order by LoadLinkerInfos.
	/// </summary>
	[SerializeField] List<ActionClipLinker> 			actionClipLinkers_;
	[SerializeField] List<CutsceneGroupActorLinker>		cutsceneGroupActorLinkers_;

	/// <summary>
	/// Set by LoadLinkerInfos, so Start skips loading if a load has already run.
	/// </summary>
	bool				isLoaded_ = false;

    /// <summary>
    /// Loads at most once here, and only when the cutscene does not report itself active; later
    /// reloads need an explicit LoadLinkerInfos call.
    /// </summary>
    void Start()
	{
        if (isLoaded_ == false && !cutscene.isActive)
		{
			LoadLinkerInfos ();
		}
    }

    public void SaveLinkerInfos ()
    {
    	_SaveLinkerInfos_CutsceneGroup ();
		_SaveLinkerInfos_ActionClip ();
    }

	public void LoadLinkerInfos ()
	{
		_LoadLinkerInfos_CutsceneGroup ();
		_LoadLinkerInfos_ActionClip ();
		isLoaded_ = true;
	}


		/// <summary>
		/// These setters are found by name in _LoadLinkerInfos_ActionClip. Each name must be
		/// _SetActionClip_ plus the clip class's short name, stay a non-public instance method, and
		/// take the clip and a Transform.
		/// </summary>
		void _SetActionClip_SubCutscene (SubCutscene action, Transform t)
		{
			action.cutscene = t.GetComponent<Cutscene> ();
		}

		void _SetActionClip_MatchTransformsToTarget (MatchTransformsToTarget action, Transform t)
		{
			action.targetObject = t;
		}

		void _SetActionClip_LookAt (LookAt action, Transform t)
		{
			action.targetPosition.transform = t;
		}

	/// <summary>
	/// Each call returns at once unless the clip is of its type, so clips of none of these three
	/// types add no linker.
	/// </summary>
	private void _SaveLinkerInfo_AddImp (List<ActionClipLinker> actionClipLinkers, ActionClipIndexInfo indexInfo, ActionClip action)
	{
		_SaveLinkerInfo_Item<SubCutscene, Cutscene> (actionClipLinkers, indexInfo, action, ac => ac.cutscene, t => t.transform);
		_SaveLinkerInfo_Item<MatchTransformsToTarget, Transform> (actionClipLinkers, indexInfo, action, ac => ac.targetObject, t => t);
		_SaveLinkerInfo_Item<LookAt, Transform> (actionClipLinkers, indexInfo, action, ac => ac.targetPosition.transform, t => t);
	}

    private void _SaveLinkerInfos_CutsceneGroup ()
    {
    	List<CutsceneGroupActorLinker> cutsceneGroupActorLinkers = new List<CutsceneGroupActorLinker> ();
    	for (int ii = 0; ii < this.cutscene.groups.Count; ++ii)
    	{
    		var group = this.cutscene.groups[ii];
    		if (group.actor == null)
    		{
				// A group whose actor is unassigned keeps the path saved for that group, so
				// saving while an actor is missing does not drop its link.
				var linkerTmp = cutsceneGroupActorLinkers_.Find (l => l.groupIdx == ii);
				if(linkerTmp != null)
				{
    				cutsceneGroupActorLinkers.Add (new CutsceneGroupActorLinker (ii, linkerTmp.path));
				}
    			continue;
    		}
    		// The actor's path is taken relative to this object's transform, which is also the
    		// root used for FindTransform on load.
    		var path = TransformLinker.FindPath (this.transform, group.actor.transform);
	    	cutsceneGroupActorLinkers.Add (new CutsceneGroupActorLinker (ii, path));		
    	}
    	this.cutsceneGroupActorLinkers_ = cutsceneGroupActorLinkers;
    }

    private void _SaveLinkerInfos_ActionClip ()
    {
    	List<ActionClipLinker> actionClipLinkers = new List<ActionClipLinker> ();
    	for (int ii = 0; ii < this.cutscene.groups.Count; ++ii)
    	{
    		var group = this.cutscene.groups[ii];
    		for (int jj = 0; jj < group.tracks.Count; ++jj)
    		{
    			var track = group.tracks[jj];
    			for (int kk = 0; kk < track.actions.Count; ++kk)
    			{
    				var action = track.actions[kk];    				
    				var indexInfo = new ActionClipIndexInfo (ii, jj, kk);
    				_SaveLinkerInfo_AddImp (actionClipLinkers, indexInfo, action);
    			}
    		}
    	}
    	// Assigned last for the same reason: _FindActionClipLinker reads the old list while the new
    	// one is built.
    	this.actionClipLinkers_ = actionClipLinkers;
    }

    private void _LoadLinkerInfos_CutsceneGroup ()
    {
    	if (this.cutsceneGroupActorLinkers_ == null) return;

    	foreach (var linker in this.cutsceneGroupActorLinkers_)
    	{
    		// An empty path marks nothing to restore.
    		if (linker.path == "") continue;

    		// A group removed since saving leaves an index past the end; it is logged and skipped,
    		// not thrown.
    		if (!this.cutscene.groups.IsGoodIdx (linker.groupIdx))
    		{
    			Debug.LogError ("_LoadLinkerInfos_CutsceneGroup err : out of index - linker.groupIdx  " + linker.groupIdx);
    			continue;
    		}
    		var group = this.cutscene.groups[linker.groupIdx];
    		var trn = TransformLinker.FindTransform (this.transform, linker.path);
    		if (trn == null)
			{
    			Debug.LogError ("_LoadLinkerInfos_CutsceneGroup err : result of TransformLinker.FindTransform is null  " + linker.path);
    			continue;
    		}
   			// Only groups that have a saved linker are touched; other group actors keep their
   			// current value.
   			group.actor = trn.gameObject;
    	}
    }

    private void _LoadLinkerInfos_ActionClip ()
    {
    	if (this.actionClipLinkers_ == null) return;

    	foreach (var linker in this.actionClipLinkers_)
    	{
    		if (linker.path == "") continue;

    		var action = this._GetActionClip (linker.indexInfo);
    		if (action == null)
    		{
    			Debug.LogError ("_LoadLinkerInfos_ActionClip err : result of _GetActionClip is null  " + linker.indexInfo.groupIdx + "," + linker.indexInfo.trackIdx + "," + linker.indexInfo.actionIdx);
    			continue;
    		}
    		var trn = TransformLinker.FindTransform (this.transform, linker.path);
    		if (trn == null)
			{
    			Debug.LogError ("_LoadLinkerInfos_ActionClip err : result of TransformLinker.FindTransform is null  " + linker.path);
    			continue;
    		}
			// Example: a saved LookAt linker resolves to a type whose Name is LookAt, so
			// _SetActionClip_LookAt(action, trn) is invoked.
			Type classType = Type.GetType (linker.classTypeName);
			try
			{
	    		// If no setter matches, m is null and Invoke throws. The catch logs the attempted
	    		// name and rethrows, which stops loading of the remaining linkers.
	    		MethodInfo m = GetType().GetMethod ("_SetActionClip_" + classType.Name, BindingFlags.Instance | BindingFlags.NonPublic);
	    		m.Invoke (this, new object[] { action, trn });    		
			}
			catch (Exception e)
			{
    			Debug.LogError ("Unknown function err : _SetActionClip_" + classType.Name);				
				throw e;
			}
    	}
    }

    /// <summary>
    /// Example: index (1,0,2) returns groups[1].tracks[0].actions[2]. If any level is out of range,
    /// the result is null rather than an exception.
    /// </summary>
    private ActionClip _GetActionClip (ActionClipIndexInfo indexInfo)
    {
    	if (!this.cutscene.groups.IsGoodIdx (indexInfo.groupIdx))
    		return null;
    	var group = this.cutscene.groups[indexInfo.groupIdx];

		if (!group.tracks.IsGoodIdx (indexInfo.trackIdx)) 
			return null;
		var track = group.tracks[indexInfo.trackIdx];

		if (!track.actions.IsGoodIdx (indexInfo.actionIdx)) 
			return null;
		return track.actions[indexInfo.actionIdx];
    }

    void _SaveLinkerInfo_Item<ACTION_CLIP, TARGET_CLASS> (List<ActionClipLinker> linkers, ActionClipIndexInfo indexInfo, ActionClip action, Func<ACTION_CLIP, TARGET_CLASS> targetGetter, Func<TARGET_CLASS, Transform> targetTransformGetter) where ACTION_CLIP : ActionClip
    {
    	// Clips of other types leave the list unchanged, so the caller can try each handled type
    	// in turn.
    	if (!(action is ACTION_CLIP)) return;

    	ACTION_CLIP ac = action as ACTION_CLIP;
    	TARGET_CLASS target = targetGetter (ac);
    	if (target == null)
    	{
    		// 이전 행위 보존
    		var linkerA = this._FindActionClipLinker (indexInfo);
    		if (linkerA != null)
    		{
    			linkers.Add(new ActionClipLinker(typeof(ACTION_CLIP).FullName, indexInfo, linkerA.path));
    		}
    		return;
    	}

    	// targetTransformGetter turns the target into a Transform; a SubCutscene's Cutscene uses
    	// its own transform.
    	Transform tg = targetTransformGetter (target);
		var path = TransformLinker.FindPath (this.transform, tg);
		linkers.Add(new ActionClipLinker(typeof(ACTION_CLIP).FullName, indexInfo, path));
    }

    /// <summary>
    /// Linear search of the list from the previous save, matched with the index equality operator.
    /// Returns the first match, or null when none is found.
    /// </summary>
    private ActionClipLinker _FindActionClipLinker (ActionClipIndexInfo indexInfo)
    {
    	foreach (var linker in this.actionClipLinkers_)
    	{
    		if (linker.indexInfo == indexInfo) return linker;
    	}
    	return null;
    }
}
