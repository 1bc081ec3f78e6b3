namespace DorteRia
{
	/// <summary>
	/// The icon a furniture shows on its select board: Table_furnitureRow.type, 1 for a piece of
	/// furniture, 2 for a paint (walls, floor).
	/// </summary>
	public enum SelectIconType
	{
		NONE = 0,
		FURNITURE = 1,
		PAINT = 2,
	}
}
