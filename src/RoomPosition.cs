/*
 * Where a catalogue item rests in a room; Furniture slides a dropped item until it rests in its zone.
 */
public enum RoomPosition {
    Wall,
    WallNoMid,
    Floor,
    FloorNoMid,
    WallAndFloor,
    Ceiling
}
