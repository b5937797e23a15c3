/// <summary>
/// Lists four rectangle corners as separate named values.
/// </summary>
internal enum CatPosition
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
