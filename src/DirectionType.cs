/// <summary>
/// Which way a tile is spawned: Center straight on, Left or Right from a junction's signs.
/// </summary>
public enum DirectionType
{
    Left,
    Center,
    Right
}
