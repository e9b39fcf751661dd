/*
 * The catalogue: each item button's key and what it places. A furniture item names its prefab under
 * Resources/prefabs and the zone it rests in; a wall or floor tile names its folder (Atlas) under
 * Resources/wallTiles or Resources/floorTiles and its sprite.
 */
using System.Collections.Generic;

public class MenuItems {

    public static Dictionary<string, MenuItemData> mitd = new Dictionary<string, MenuItemData>() {
        { "painting",   new MenuItemData() { RoomPos = RoomPosition.Wall,         Name = "painting" } },
        { "clock",      new MenuItemData() { RoomPos = RoomPosition.WallNoMid,    Name = "clock" } },
        { "table",      new MenuItemData() { RoomPos = RoomPosition.Floor,        Name = "table" } },
        { "rug",        new MenuItemData() { RoomPos = RoomPosition.FloorNoMid,   Name = "rug" } },
        { "lamp",       new MenuItemData() { RoomPos = RoomPosition.WallAndFloor, Name = "lamp" } },
        { "chandelier", new MenuItemData() { RoomPos = RoomPosition.Ceiling,      Name = "chandelier" } },
        { "wall1",      new MenuItemData() { Atlas = "basic", Name = "wall1" } },
        { "wall2",      new MenuItemData() { Atlas = "basic", Name = "wall2" } },
        { "floor1",     new MenuItemData() { Atlas = "basic", Name = "floor1" } },
        { "floor2",     new MenuItemData() { Atlas = "basic", Name = "floor2" } },
    };

}
