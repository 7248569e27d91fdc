/*
 * Checks that a CutsceneObjectLinker records the targets of a cutscene's group actor and of its
 * clips, then puts them back after they are cleared. The cutscene, group, track and clips are
 * built as a hierarchy by the Child helper, and one engine step runs the restore.
 */
using Slate;
using Slate.ActionClips;
using UnityEngine;
using Xunit;

public class CutsceneTests
{
    public CutsceneTests()
    {
        EngineLoop.Reset();
    }

    static T Child<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    [Fact]
    public void LinkerRestoresActorAndClipTargetsFromSavedPaths()
    {
        var hero = new GameObject("Hero").transform;
        var head = new GameObject("Head").transform;
        head.SetParent(hero);
        var cutscene = new GameObject("BossDie").AddComponent<Cutscene>();
        var sub = Child<Cutscene>("Sub", cutscene.transform);
        var group = Child<CutsceneGroup>("Group", cutscene.transform);
        var track = Child<CutsceneTrack>("Track", group.transform);
        var lookAt = Child<LookAt>("LookAt", track.transform);
        var subClip = Child<SubCutscene>("SubCutscene", track.transform);
        var match = Child<MatchTransformsToTarget>("Match", track.transform);
        cutscene.groups.Add(group);
        group.tracks.Add(track);
        track.actions.AddRange(new ActionClip[] { lookAt, subClip, match });
        group.actor = hero.gameObject;
        lookAt.targetPosition.transform = head;
        subClip.cutscene = sub;
        match.targetObject = hero;
        var linker = cutscene.gameObject.AddComponent<CutsceneObjectLinker>();
        linker.cutscene = cutscene;
        // Saved while every link is set, so each target's path is recorded.
        linker.SaveLinkerInfos();

        // The links are lost, as the cutscene's asset loses references to objects outside it.
        group.actor = null;
        lookAt.targetPosition.transform = null;
        subClip.cutscene = null;
        match.targetObject = null;
        // One step lets the linker restore every link from the saved paths, and each must be the
        // very same object as before.
        EngineLoop.Step();

        Assert.Same(hero.gameObject, group.actor);
        Assert.Same(head, lookAt.targetPosition.transform);
        Assert.Same(sub, subClip.cutscene);
        Assert.Same(hero, match.targetObject);
    }
}
