/// <summary>
/// Tile numbers of the map files; 0 is an empty tile.
/// </summary>
public enum MapTileType
{
    EMPTY = 0,
    SQUARE = 1,
    SQUARE_DOUBLE = 2,
    TRIANGLE_A = 3,
    TRIANGLE_B = 4,
    TRIANGLE_C = 5,
    TRIANGLE_D = 6,
    SQUARE_HOZ_BOMB = 7,
    SQUARE_VER_BOMB = 8,
    SQUARE_CROSS_BOMB = 9,
    SQUARE_3x3_BOMB = 10,
    ITEM_LASER_VERTICAL = 11,
    ITEM_LASER_HORIZONTAL = 12,
    ITEM_LASER_CROSS = 13,
    ITEM_PLUS_BALL = 14,
    ITEM_PUSH_UPWARD = 15
}
