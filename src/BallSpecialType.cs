/// <summary>
/// Ball special kinds; the values are explicit and skip 2, 3, 7, 9 and 11.
/// </summary>
public enum BallSpecialType
{
	standard = 0,
	clone = 1,
	cluster = 4,
	storm = 5,
	tornado = 6,
	wave = 8,
	pulse = 10,
	grow = 12,
	inferno = 13,
	blackHole = 14,
	tentaclePlant = 15
}
