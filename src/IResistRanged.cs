/// <summary>
/// Marks a unit that takes only half of a ranged unit's damage.
/// </summary>
public interface IResistRanged
{
}
