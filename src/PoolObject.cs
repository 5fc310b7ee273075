/// <summary>
/// Saved as int with the rows, so the numbers must not change.
/// </summary>
public enum PoolObject
{
    Ball = 0,
    Row = 1,
    Brick_Square = 2,
    Brick_Square_Bomb = 3,
    Brick_Triangle_A = 4,
    Brick_Triangle_B = 5,
    Brick_Triangle_C = 6,
    Brick_Triangle_D = 7,
    Item_Empty = 8,
    Item_Ball_Plus = 9,
    Item_Ball_Copy = 10,
    Item_Ball_Bounce = 11,
    Item_Ball_Dead = 12,
    Item_Ball_Jump = 13,
    Item_Ball_Random = 14,
    Item_Beam_1 = 15,
    Item_Beam_2 = 16,
    Item_Beam_3 = 17,
    Sample_Ball = 18,
    Effect_BrickBreak = 19,
    Effect_Ball_Plus = 20,
    Laser = 21,
    Bomb = 22
}
