public static class Constants
{
	public const int Zero = 0;
	public const int One = 1;
	public const int OneHundred = 100;
	public const int NegativeOne = -1;
}
