using System.IO;
using UnityEngine;
using Xunit;

public class LauncherTests
{
    public LauncherTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void TypedCommandsLoadTheGameWalkTheHeroToAWallAndShootAtIt()
    {
        var output = new StringWriter();
        Program.Run(new StringReader("wait 130\npress interact\naim -1 0\nhold fire 5\nlook\nwait 30\nmove -1 0 100\n"), output, 1);
        var lines = output.ToString().Split('\n');

        Assert.Equal("IntroScene: loading...", lines[0]);
        Assert.Equal("IntroScene: Press any button", lines[1]);
        Assert.Equal("GameScene: GamePlayState, room Room %0 START, hero (6.0, 0.0, 6.0) HP 5/5", lines[2]);
        Assert.Equal("gun DefaultGun 10/10 (+inf), bombs 2, keys 0, beat coins 0, gold 0, powerups -", lines[3]);
        // The start room and its three corridors.
        Assert.Equal("minimap 4/15 rooms", lines[5]);
        // One shot flies left of the hero across the start room's floor, and is gone at its wall.
        Assert.Equal("enemies 0, bullets 1", lines[12]);
        Assert.Equal(" #...*.@....+..", lines[21]);
        Assert.Equal("enemies 0, bullets 0", lines[37]);
        // The left wall (its face at x 0.5) stops the hero's body (0.4 to its side).
        Assert.StartsWith("GameScene: GamePlayState, room Room %0 START, hero (0.9, 0.0, 6.0)", lines[39]);
    }
}
