/// <summary>
/// واحد های وزن
/// </summary>
public enum WeightUnit
{
    Kg = 0,
    Gr = 1
}
