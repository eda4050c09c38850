/*
 * Plain holder of a position (X, Y) and an angle, with no behaviour.
 */
namespace Racing.Common
{
	public class Trail
	{
		public float X;
		public float Y;
		public float Angle;
		
		public Trail()
		{
		}
	}
}
