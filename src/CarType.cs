/// <summary>
/// Kind of each train car; the slots not yet bought start as NullType.
/// </summary>
public enum CarType
{
    LogCar,
    CoalCar,
    NullType
}
