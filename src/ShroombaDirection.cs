/// <summary>
/// Eight facings chosen from input signs and mapped to sprite indices.
/// </summary>
internal enum ShroombaDirection
{
    Left,
    Right,
    Up,
    Down,
    DownLeft,
    DownRight,
    UpLeft,
    UpRight
}
