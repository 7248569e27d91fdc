using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a level is generated from: the room layouts to draw from per type, how many of each, the boss
/// lobby and the reward sets of chests, shops and cleared battle rooms.
/// </summary>
public class LevelData : ScriptableObject
{
  public List<RoomData> startRooms;
  public List<RoomData> battleRooms;
  public List<RoomData> chestRooms;
  public List<RoomData> shopRooms;
  public List<RoomData> bossRooms;
  public int battleRoomCount;
  public int chestRoomCount;
  public int shopRoomCount;
  public int bossRoomCount;
  public RoomData bossLobby;
  public RewardSet chestSet;
  public RewardSet shopItemSet;
  public RewardSet battleRoomClearRewardSet;
}
