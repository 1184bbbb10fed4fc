/// <summary>
/// The research lab's time bar: a TTPUIBar in the lab's own prefab.
/// </summary>
public class TTPUIBarInLab : TTPUIBar
{
}
