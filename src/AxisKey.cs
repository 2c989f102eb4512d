// Controll.getAxis() values.
public static class AxisKey
{
	public const int UpDown = 1;
}
