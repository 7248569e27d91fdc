using UnityEngine;
using Xunit;

public class TransformLinkerTests
{
    public TransformLinkerTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void LinkIsFoundAgainFromItsRelativeOrRootPath()
    {
        var root = new GameObject("X").transform;
        var self = new GameObject("A").transform;
        self.SetParent(root);
        var b = new GameObject("B").transform;
        b.SetParent(root);
        var c = new GameObject("C").transform;
        c.SetParent(b);
        var other = new GameObject("Y").transform;
        var otherC = new GameObject("C").transform;
        otherC.SetParent(other);

        Assert.Equal("./../B/C", TransformLinker.FindPath(self, c));
        Assert.Equal("/Y/C", TransformLinker.FindPath(self, otherC));
        Assert.Same(c, TransformLinker.FindTransform(self, "./../B/C"));
        Assert.Same(otherC, TransformLinker.FindTransform(self, "/Y/C"));
        // dst is an ancestor of src: the path ends in "../" and still leads back to it.
        Assert.Same(root, TransformLinker.FindTransform(self, TransformLinker.FindPath(self, root)));

        // A destroyed target is looked up again from the stored path.
        var linker = new TransformLinker(self, null);
        linker.Target = c;
        Object.DestroyImmediate(c.gameObject);
        var newC = new GameObject("C").transform;
        newC.SetParent(b);
        Assert.Same(newC, linker.Target);

        // A path through an object renamed, destroyed or not at the scene's root finds nothing.
        b.name = "Renamed";
        Object.DestroyImmediate(newC.gameObject);
        Assert.Null(linker.Target);
        Assert.Null(TransformLinker.FindTransform(self, "/Z/C"));
    }
}
