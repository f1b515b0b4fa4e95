/// <summary>
/// Four compass directions plus Up and Down, numbered 0 to 5 in this order.
/// </summary>
public enum IsoDirection
{
	North,
	East,
	South,
	West,
	Up,
	Down
}
