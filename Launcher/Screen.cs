using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// What the screen would show, as a few lines of text; `look` draws the tiles around the hero.
public static class TextScreen
{
    public static void Show(TextWriter output)
    {
        var scene = SceneManager.GetActiveScene().name;
        var loader = Object.FindObjectOfType<GameLoader>();
        var context = Object.FindObjectOfType<GameContext>();
        if (loader != null)
            output.WriteLine(scene + ": " + (loader.loadDoneObj.activeSelf ? loader.loadDoneText.text : "loading..."));
        if (context == null || context.CurrentState == null)
            return;
        var hero = Backpack.Locator.Resolve<Hero>();
        var room = Backpack.Locator.Resolve<RoomManager>().GetActiveRoom();
        var p = hero.transform.position;
        output.WriteLine("{0}: {1}, room {2}, hero ({3:0.0}, {4:0.0}, {5:0.0}) HP {6}/{7}", scene, context.CurrentState.GetType().Name,
            room != null ? room.name + " " + room.RoomEdit.type : "-", p.x, p.y, p.z, hero.Health, hero.MaxHealth);
        var shooter = hero.HeroShooter;
        var bag = hero.GetHeroComponent<HeroBag>();
        var powerups = hero.GetHeroComponent<HeroPowerup>().ActivePowerups.Select(u => u.GetType().Name);
        output.WriteLine("gun {0} {1}/{2} (+{3}), bombs {4}, keys {5}, beat coins {6}, gold {7}, powerups {8}", shooter.CurrentGun != null ? shooter.CurrentGun.name : "-",
            shooter.LoadedBullets, shooter.ScaledMagazine, shooter.ReservedBullets < 0 ? "inf" : shooter.ReservedBullets.ToString(), bag.bombs.Value, bag.keys.Value, bag.beatCoins.Value, bag.golds.Value,
            powerups.Any() ? string.Join(" ", powerups) : "-");
        var dialogue = Backpack.Locator.Resolve<DialogueSystem>().choicesText;
        var bubble = Object.FindObjectOfType<SpeechBubble>();
        // The boss's name and gauge while its panel is up.
        var boss = UIPanel.FindPanel<BossStatus>();
        // Where the friends out of their cages are, while their minds run (they stop while a cutscene plays).
        var friends = Object.FindObjectsOfType<Friend>().Where(f => f.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled)
            .Select(f => string.Format("({0:0.0}, {1:0.0})", f.transform.position.x, f.transform.position.z));
        output.WriteLine("enemies {0}, bullets {1}{2}{3}{4}{5}", Backpack.Locator.Resolve<EnemyManager>().enemies.Count, Object.FindObjectsOfType<ProjectileBase>().Length,
            friends.Any() ? ", friends at " + string.Join(" ", friends) : "",
            boss.GetComponent<RectTransform>().anchoredPosition.y > boss.hideDelta.y / 2 ? string.Format(", boss {0} {1:0%}", boss.GetComponentInChildren<TMP_Text>().text, boss.GetComponentInChildren<UnityEngine.UI.Image>().fillAmount) : "",
            dialogue.gameObject.activeSelf ? ", dialogue: " + string.Join(" / ", dialogue.text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim())) : "",
            bubble != null ? ", bubble: " + bubble.GetComponentInChildren<TMP_Text>().text : "");
        // The rooms and corridors the minimap has revealed; while the map button is held, the map window's level.
        var minimap = UIPanel.FindPanel<MinimapPanel>().minimap.GetComponentsInChildren<MinimapRoom>(true);
        output.WriteLine("minimap {0}/{1} rooms", minimap.Count(r => r.IsRevealed), minimap.Length);
        Map(output);
    }

    // The map window's revealed rooms while it is open, north up, a character for 3 x 3 units: S start, B battle,
    // C chest, $ shop, K boss, L boss lobby, - corridor, @ hero.
    static void Map(TextWriter output)
    {
        var window = Backpack.Locator.Resolve<MapWindow>().minimap;
        if (!window.gameObject.activeSelf)
            return;
        var rooms = window.GetComponentsInChildren<MinimapRoom>(true).Where(r => r.IsRevealed).Select(r => r.room).OrderBy(r => r.IsCorridor).ToList();
        var hero = Backpack.Locator.Resolve<Hero>().transform.position;
        float minX = rooms.Min(r => r.Bounds.min.x), maxX = rooms.Max(r => r.Bounds.max.x), minZ = rooms.Min(r => r.Bounds.min.z);
        for (float z = rooms.Max(r => r.Bounds.max.z) - 1.5f; z > minZ; z -= 3f)
        {
            var row = new char[(int)((maxX - minX) / 3f) + 1];
            for (int x = 0; x < row.Length; ++x)
            {
                var cell = new Vector3(minX + 1.5f + x * 3f, 0f, z);
                var room = rooms.FirstOrDefault(r => r.Bounds.Contains(cell));
                row[x] = Mathf.Abs(hero.x - cell.x) <= 1.5f && Mathf.Abs(hero.z - z) <= 1.5f ? '@' : room != null ? "SBC$KL-"[(int)room.RoomEdit.type] : ' ';
            }
            output.WriteLine(new string(row).TrimEnd());
        }
    }

    // The tiles within 7 of the hero, north up: # wall, . floor, + open door, = closed door, @ hero, e enemy,
    // * bullet, i item, c cage, f friend; then the intensity of the room's lamps and the room's brightness.
    public static void Look(TextWriter output)
    {
        if (Object.FindObjectOfType<GameContext>() == null)
            return;
        var cells = new Dictionary<(int, int), char>();
        foreach (var tile in Object.FindObjectsOfType<MapTile>())
            cells[Cell(tile.transform.position)] = tile.tileInfo.type == MapTileInfo.Type.WALL ? '#' : '.';
        var blocks = new Collider[1];
        foreach (var door in Object.FindObjectsOfType<Door>())
        {
            int rotation = RoomEdit.GetPlacableRotation(door.transform);
            for (int i = 0; i < door.doorInfo.size; ++i)
            {
                var tile = IntVector2.FromVector3XZ(door.transform.position) + RoomEdit.GetRotatedTilePos(i, 0, rotation);
                bool closed = Physics.OverlapSphereNonAlloc(new Vector3(tile.x, 0.5f, tile.y), 0.25f, blocks, 1 << Layers.WallLayer) > 0;
                cells[(tile.x, tile.y)] = closed ? '=' : '+';
            }
        }
        foreach (var item in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is IObtainbable || b is IInteractable))
            cells[Cell(item.transform.position)] = 'i';
        foreach (var friend in Object.FindObjectsOfType<Friend>())
            cells[Cell(friend.transform.position)] = 'f';
        foreach (var cage in Object.FindObjectsOfType<FriendCage>())
            cells[Cell(cage.transform.position)] = 'c';
        foreach (var bullet in Object.FindObjectsOfType<ProjectileBase>())
            cells[Cell(bullet.transform.position)] = '*';
        foreach (var enemy in Backpack.Locator.Resolve<EnemyManager>().enemies)
            cells[Cell(enemy.transform.position)] = 'e';
        var hero = Cell(Backpack.Locator.Resolve<Hero>().transform.position);
        cells[hero] = '@';
        for (int z = hero.Item2 + 7; z >= hero.Item2 - 7; --z)
        {
            var row = new char[15];
            for (int x = 0; x < 15; ++x)
                row[x] = cells.GetValueOrDefault((hero.Item1 - 7 + x, z), ' ');
            output.WriteLine(new string(row));
        }
        var room = Backpack.Locator.Resolve<RoomManager>().GetActiveRoom();
        var lamps = Object.FindObjectsOfType<LampLight>().Where(l => room != null && l.GetComponentInParent<Room>() == room);
        if (lamps.Any())
            output.WriteLine("lamps " + string.Join(" ", lamps.Select(l => l.targetLight.intensity.ToString("0.00"))));
        // The brightness of the room's fog, which fades up as the hero enters and down as the hero leaves.
        var fog = room != null ? room.GetComponent<RoomEffect>().roomMaterials.FirstOrDefault() : null;
        if (fog != null)
            output.WriteLine("brightness " + fog.GetFloat(Shader.PropertyToID("_Brightness")).ToString("0.00"));
    }

    static (int, int) Cell(Vector3 position)
    {
        return (Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z));
    }
}
