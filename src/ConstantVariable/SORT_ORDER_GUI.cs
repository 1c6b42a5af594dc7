namespace ConstantVariable
{
	/// <summary>
	/// Sorting orders on the "GUI" layer, named by their value: S22 the board tiles, S23 the glass,
	/// S28 the items that cover a gem.
	/// </summary>
	public static class SORT_ORDER_GUI
	{
		public const int S22 = 22;
		public const int S23 = 23;
		public const int S28 = 28;
	}
}
