/// <summary>
/// Kind of stop; the start tile is NONE and sells cars, and arriving at END ends the game.
/// </summary>
public enum TileType
{
    NONE,
    REGULAR,
    TIMBER,
    REDWOOD,
    COAL,
    CRANE,
    JUNCTION,
    END
}
