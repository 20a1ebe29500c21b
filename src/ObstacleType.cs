/// <summary>
/// Obstacle kinds coded zero to twenty, with None as minus one; the explicit numbers keep each code
/// fixed however the lines are reordered.
/// </summary>
public enum ObstacleType
{
	None = -1,
	Guillotine = 0,
	Slicer = 1,
	VerticalSaw = 2,	// single vertical
	Dicer = 3,
	DoubleVerticalSaw = 4,	//  double vertical
	Burner = 5,
	Hammer = 6,
	RotatingKnives = 7,
	InvertedVerticalSaw = 8,
	InvertedDoubleVerticalSaw = 9,
	DoubleBurner = 10,
	TripleBurner = 11,
	DoubleGuillotine = 12,
	TripleGuillotine = 13,
	Hook = 14,
	Cat = 15,
	Sink = 16,
	Sink3 = 17,
	Sink4 = 18,
	Sink5 = 19,
	Sink6 = 20
}
