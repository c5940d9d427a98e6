/// <summary>
/// Scroll axes, with VerticleScroll as value 0 and HorizontalScroll as value 1.
/// </summary>
public enum InfinityType
{
    VerticleScroll,
    HorizontalScroll
}
