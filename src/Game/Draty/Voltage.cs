namespace Game.Draty
{
	/// <summary>
	/// Voltage level of a line or a node; kV04to22 and kV22to110 are transformators.
	/// </summary>
	public enum Voltage
	{
		kV04 = 0,
		kV22,
		kV110,
		kV04to22,
		kV22to110
	}
}
