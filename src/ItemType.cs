/// <summary>
/// Order matters: only the signs, InfoSign through RightSign, are given sign text when items are
/// built.
/// </summary>
public enum ItemType
{
    InfoSign,
    TimberCostSign,
    RedwoodCostSign,
    CarCostSign,
    LeftSign,
    RightSign,
    TimberItem,
    RedWoodItem,
    CoalItem,
    TimberOnCarItem,
    RedwoodOnCarItem,
    LogCarItem,
    CoalCarItem
}
