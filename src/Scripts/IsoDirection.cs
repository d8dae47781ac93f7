/// <summary>
/// Six directions: four flat ones, then Up and Down.
/// </summary>
public enum IsoDirection {
    North,
    East,
    South,
    West,
    Up,
    Down
}
